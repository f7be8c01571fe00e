/*
 * Runs SQL text with positional parameters on a connection supplied by the caller and hands back a
 * DataSet, a DataTable, an affected-row count or a scalar. Every query goes through Command, which
 * opens the connection if it is not open and leaves it open for the caller to close. DataTable
 * copies all reader rows into memory before the command and reader are disposed, and DataSet wraps
 * that one table.
 */
using System;
using System.Data;
using DMS.DBCommon;

namespace DMS.DBHelper.DataProvider
{
    /// <summary>
    /// 在传入的数据库连接上执行SQL语句
    /// </summary>
    public class Provider
    {
        private readonly IDbConnection conn;

        private Provider(IDbConnection conn)
        {
            this.conn = conn;
        }

        /// <summary>
        /// 取得连接的执行对象
        /// </summary>
        public static Provider Instance(IDbConnection conn, ConnInfo.DBType dbType)
        {
            return new Provider(conn);
        }

        /// <summary>
        /// 查询，结果放在Tables[0]
        /// </summary>
        public DataSet DataSet(string sql, params object[] values)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(DataTable(sql, values));
            return ds;
        }

        /// <summary>
        /// 查询
        /// </summary>
        public DataTable DataTable(string sql, params object[] values)
        {
            using (IDbCommand cmd = Command(sql, values))
            using (IDataReader reader = cmd.ExecuteReader())
            {
                DataTable dt = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    dt.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                }
                // One buffer serves every row: Rows.Add copies the values into a new DataRow, so
                // refilling the array for the next row leaves earlier rows intact.
                object[] row = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(row);
                    dt.Rows.Add(row);
                }
                return dt;
            }
        }

        /// <summary>
        /// 执行，返回影响的行数
        /// </summary>
        public int Execute(string sql, params object[] values)
        {
            using (IDbCommand cmd = Command(sql, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行，返回第一行第一列
        /// </summary>
        public object ExecuteScalar(string sql, params object[] values)
        {
            using (IDbCommand cmd = Command(sql, values))
            {
                return cmd.ExecuteScalar();
            }
        }

        private IDbCommand Command(string sql, object[] values)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            IDbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            // Parameters are unnamed and positional: the values fill the ? markers in the order
            // given.
            foreach (object value in values)
            {
                IDbDataParameter p = cmd.CreateParameter();
                // ADO.NET providers take DBNull.Value, not null, as SQL NULL.
                p.Value = value ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }
    }
}
