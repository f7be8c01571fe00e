// Stand-in for the Jet OLE DB engine of Microsoft Access, which does not run here. It hands the
// SQL that this project writes on to SQLite through Mono.Data.Sqlite, turning into SQLite what
// Jet does otherwise for that SQL, and no more: it is no Jet engine. It turns `delete * from`,
// #yyyy-MM-dd# dates and the schema's Jet types, supplies Now(), Weekday() and Day() (IIf is
// SQLite's own), compares date columns as dates, and gives whole numbers back as Int32.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Jet
{
    /// <summary>
    /// 连接，Data Source 为 SQLite 数据库文件
    /// </summary>
    public class JetConnection : DbConnection
    {
        private readonly SqliteConnection inner = new SqliteConnection();

        static JetConnection()
        {
            SqliteFunction.RegisterFunction(typeof(NowFunction));
            SqliteFunction.RegisterFunction(typeof(WeekdayFunction));
            SqliteFunction.RegisterFunction(typeof(DayFunction));
            SqliteFunction.RegisterFunction(typeof(DateCollation));
        }

        public JetConnection(string connectionString)
        {
            inner.ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return inner.ConnectionString; }
            set { inner.ConnectionString = value; }
        }

        public override ConnectionState State
        {
            get { return inner.State; }
        }

        /// <summary>
        /// Database, DataSource and ServerVersion throw NotSupportedException, where
        /// OleDbConnection returns a string for each.
        /// </summary>
        public override string Database
        {
            get { throw new NotSupportedException(); }
        }

        public override string DataSource
        {
            get { throw new NotSupportedException(); }
        }

        public override string ServerVersion
        {
            get { throw new NotSupportedException(); }
        }

        public override void Open()
        {
            inner.Open();
        }

        public override void Close()
        {
            inner.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Transactions throw here; OleDbConnection over Jet can begin them.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new JetCommand(this, inner.CreateCommand());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 日期列按日期比较，两边都不是日期时按文本比较
        /// </summary>
        [SqliteFunction(Name = "JETDATE", FuncType = FunctionType.Collation)]
        private class DateCollation : SqliteFunction
        {
            public override int Compare(string param1, string param2)
            {
                DateTime x, y;
                if (DateTime.TryParse(param1, out x) && DateTime.TryParse(param2, out y))
                {
                    return x.CompareTo(y);
                }
                return string.CompareOrdinal(param1, param2);
            }
        }

        [SqliteFunction(Name = "NOW", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class NowFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                // Now() gives text in yyyy-MM-dd HH:mm:ss form, where Jet gives a Date/Time value.
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// 星期几，1为星期日，7为星期六
        /// </summary>
        [SqliteFunction(Name = "WEEKDAY", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class WeekdayFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return (int)DateTime.Parse(args[0].ToString()).DayOfWeek + 1;
            }
        }

        [SqliteFunction(Name = "DAY", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class DayFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return DateTime.Parse(args[0].ToString()).Day;
            }
        }
    }

    /// <summary>
    /// 命令，把 Jet 的 SQL 转为 SQLite 执行
    /// </summary>
    public class JetCommand : DbCommand
    {
        private readonly JetConnection connection;
        private readonly SqliteCommand inner;

        internal JetCommand(JetConnection connection, SqliteCommand inner)
        {
            this.connection = connection;
            this.inner = inner;
        }

        public override string CommandText { get; set; }

        /// <summary>
        /// CommandTimeout, CommandType, DesignTimeVisible and UpdatedRowSource throw on get and
        /// set, where OleDbCommand supports each.
        /// </summary>
        public override int CommandTimeout
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override CommandType CommandType
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override bool DesignTimeVisible
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            // Moving a command to another connection throws; OleDbCommand lets Connection be set.
            set { throw new NotSupportedException(); }
        }

        protected override DbTransaction DbTransaction
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return inner.Parameters; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return inner.CreateParameter();
        }

        /// <summary>
        /// Cancel and Prepare throw, where OleDbCommand supports both.
        /// </summary>
        public override void Cancel()
        {
            throw new NotSupportedException();
        }

        public override void Prepare()
        {
            throw new NotSupportedException();
        }

        public override int ExecuteNonQuery()
        {
            return Translated().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return JetValue(Translated().ExecuteScalar());
        }

        /// <summary>
        /// 读出全部结果，整数以 Int32 返回
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // behavior is ignored, where OleDbCommand honours it (CloseConnection, SingleRow and
            // the like), and rows are not streamed as an OleDbDataReader would stream them.
            DataTable table = new DataTable();
            using (SqliteDataReader reader = Translated().ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    Type type = reader.GetFieldType(i);
                    table.Columns.Add(reader.GetName(i), type == typeof(long) ? typeof(int) : type);
                }
                object[] row = new object[reader.FieldCount];
                while (reader.Read())
                {
                    for (int i = 0; i < row.Length; i++)
                    {
                        row[i] = JetValue(reader.GetValue(i));
                    }
                    table.Rows.Add(row);
                }
            }
            return table.CreateDataReader();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }

        private static object JetValue(object value)
        {
            return value is long ? (object)Convert.ToInt32(value) : value;
        }

        private SqliteCommand Translated()
        {
            string sql = Regex.Replace(CommandText, @"\bdelete\s+\*\s+from\b", "delete from", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"#(\d{4}-\d{1,2}-\d{1,2})#", "'$1'");
            if (Regex.IsMatch(sql, @"^\s*create\s+table\b", RegexOptions.IgnoreCase))
            {
                sql = Regex.Replace(sql, @"\bCOUNTER(\s+PRIMARY\s+KEY)?", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"\bMEMO\b", "TEXT", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"\bDATETIME\b", "TEXT COLLATE JETDATE", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"\bDEFAULT\s+(\w+\(\))", "DEFAULT ($1)", RegexOptions.IgnoreCase);
            }
            inner.CommandText = sql;
            return inner;
        }
    }
}
