/*
 * Base for the DAL tests. Each test instance gets its own temporary database file and one
 * JetConnection shared by a DmsDAL and a MailDAL, with the tables from DMS.sql run statement by
 * statement through ExecSql. Dispose closes the connection and deletes the file.
 */
using System;
using System.Data;
using System.IO;
using DMS.AccessDAL;
using DMS.IDAL;
using Jet;

namespace DMS.AccessDAL.Tests
{
    /// <summary>
    /// 每个测试一个新的数据库文件，结构由 DMS.sql 经 ExecSql 建立
    /// </summary>
    public abstract class DalTest : IDisposable
    {
        /// <summary>
        /// GetTempFileName makes an empty file, which SQLite opens as an empty database.
        /// </summary>
        private readonly string file = Path.GetTempFileName();
        protected readonly JetConnection Conn;
        protected readonly IDmsDAL Dms;
        protected readonly IMailDAL Mail;

        protected DalTest()
        {
            Conn = new JetConnection("Data Source=" + file);
            Dms = new DmsDAL(Conn);
            Mail = new MailDAL(Conn);
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DMS.sql"));
            foreach (string sql in schema.Split(';'))
            {
                if (sql.Trim() != "" && !Dms.ExecSql(sql))
                {
                    // A failing statement stops the test at construction and names the SQL.
                    throw new InvalidOperationException(sql);
                }
            }
        }

        /// <summary>
        /// 放入库中无方法可建的行，或读出库中无方法可读的值
        /// </summary>
        protected object Sql(string sql, params object[] values)
        {
            using (IDbCommand cmd = Conn.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (object value in values)
                {
                    IDbDataParameter p = cmd.CreateParameter();
                    // Unlike Provider, null values are passed as they are.
                    p.Value = value;
                    cmd.Parameters.Add(p);
                }
                return cmd.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            Conn.Dispose();
            File.Delete(file);
        }
    }
}
