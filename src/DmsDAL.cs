/*
 * Gives the Access-backed data layer its connection and its user-account queries. The constructor
 * stores the connection and the database kind, and every query in the class passes both to
 * Provider.Instance. The login and password methods read DMS_USER and compare an MD5 hash of the
 * typed password with the stored PWD text. Statements are built as SQL text, and EscapeSql doubles
 * the quotes in string values.
 */
using System;
using System.Data;
using DMS.Entity;

using DMS.DBHelper.DataProvider;
using System.Text;

using DMS.DBCommon;


using System.Web.Security;

namespace DMS.AccessDAL
{
    public partial class DmsDAL : ConnInfo, IDAL.IDmsDAL
    {
        /// <summary>
        /// objConn must be an IDbConnection, or the cast throws InvalidCastException and no
        /// instance is created. Conn and DbContext are set here once and are read by every method
        /// of the class.
        /// </summary>
        public DmsDAL(object objConn)
        {
            DbContext = DBType.Access;

            Conn = (IDbConnection)objConn;
        }


        #region 公共模块

        /// <summary>
        /// 取得所有用户信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetUserInfo()
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select * from DMS_USER ");

            // There is no try block here, so a failed query throws to the caller instead of
            // returning an empty table.
            return Provider.Instance(Conn,DbContext).DataTable(strSql.ToString());
        }

        /// <summary>
        /// 执行传入的sql语句
        /// </summary>
        /// <param name="sqlstr"></param>
        /// <returns></returns>
        public bool ExecSql(string sqlstr)
        {

            // Returns true only when Execute finishes without throwing. Any exception gives false,
            // and its details are dropped.
            bool result = false;
            try
            {
                Provider.Instance(Conn, DbContext).Execute(sqlstr);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 转义sql字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps the value inside one quoted SQL literal, so O'Neil
            // becomes O''Neil. A null input stays null, and concatenating null in C# adds nothing,
            // so the SQL gets the empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion



        #region 用户验证
        public DMS_User login(string user, string pwd)
        {
            DMS_User dmsuser = null;
            string sqlStr = "";
            try
            {
                sqlStr = "select * from DMS_USER where UID='" + EscapeSql(user) + "'";

                DataSet result = Provider.Instance(Conn, DbContext).DataSet(sqlStr);
                // Exactly one matching row is required. No row, or several rows with the same UID,
                // both leave dmsuser null.
                if (result.Tables[0].Rows.Count == 1)
                {

                    // The hash helper returns uppercase hexadecimal and == is case-sensitive, so
                    // PWD must hold the uppercase hex MD5 digest for the match to succeed.
                    if (FormsAuthentication.HashPasswordForStoringInConfigFile(pwd, "MD5") == result.Tables[0].Rows[0]["PWD"].ToString())
                    {
                        dmsuser = new DMS_User();
                        // The (int) cast needs ID to come back as a 32-bit integer. Any other type
                        // throws, and the catch returns null.
                        dmsuser.UID = (int)result.Tables[0].Rows[0]["ID"];
                        dmsuser.UserID = result.Tables[0].Rows[0]["UID"].ToString();
                        dmsuser.UserName = result.Tables[0].Rows[0]["UserName"].ToString();
                        dmsuser.IsEnable = true;
                    }
                }
            }
            catch
            {
                dmsuser = null;
            }

            return dmsuser;


        }

        /// <summary>
        /// 修改传入uid用户的密码
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="oldpwd"></param>
        /// <param name="newpwd"></param>
        /// <returns></returns>
        public int PasswordChange(int uid, string oldpwd, string newpwd)
        {
            // Result codes are 1 when the password changed, -2 when no user has that id, -3 when
            // the old password's hash does not match PWD, and -1 on any exception.
            int result = -1;
            try
            {
                string sqlStr = "select * from DMS_USER where id=" + uid;

                DataSet ds = Provider.Instance(Conn, DbContext).DataSet(sqlStr);
                if (ds.Tables[0].Rows.Count == 1)
                {

                    if (FormsAuthentication.HashPasswordForStoringInConfigFile(oldpwd, "MD5") == ds.Tables[0].Rows[0]["PWD"].ToString())
                    {
                        string dmsnewpwd = FormsAuthentication.HashPasswordForStoringInConfigFile(newpwd, "MD5");
                        // The new hash contains only hex digits, so it needs no quote escaping.
                        sqlStr = "update DMS_USER set PWD='" + dmsnewpwd + "' where id=" + uid;
                        Provider.Instance(Conn, DbContext).Execute(sqlStr);
                        result = 1;

                    }
                    else
                    {
                        result = -3;//输入的原始密码不对
                    }
                }
                else
                {
                    result = -2; //用户不存在
                }
            }
            catch
            {
                result = -1;//发生未知错误！
            }
            return result;


        }
        #endregion
    }
}
