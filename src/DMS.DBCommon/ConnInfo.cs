using System.Data;

namespace DMS.DBCommon
{
    /// <summary>
    /// 数据库连接信息
    /// </summary>
    public class ConnInfo
    {
        /// <summary>
        /// 数据库类型
        /// </summary>
        public enum DBType
        {
            Access,
            AccessOleDb
        }

        /// <summary>
        /// 数据库连接
        /// </summary>
        protected IDbConnection Conn;

        /// <summary>
        /// 数据库类型
        /// </summary>
        protected DBType DbContext;
    }
}
