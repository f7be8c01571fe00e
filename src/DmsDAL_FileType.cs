/*
 * Reads the Dms_FileType table of known file types, either as the raw DataSet or as one string
 * that joins every FileType value.
 */
using System.Data;
using System.Web;
using System.Web.Security;

using DMS.Entity;

using DMS.DBHelper.DataProvider;
using DMS.DBCommon;
namespace DMS.AccessDAL
{
    public partial class DmsDAL : ConnInfo, IDAL.IDmsDAL
    {

        #region 文件类型
     


        public DataSet GetFileType()
        {
            // Returns null, not an empty DataSet, when the table has no rows or the query throws.
            DataSet result = null;
            try
            {
                string sqlstr = "select FileType,ImageIcon,Remark from Dms_FileType";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(sqlstr);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    result = ds;
                }
            }
            catch { }

            return result;

        }
        public string GetFileType(string type1)
        {
            string result = "";
            try
            {
                string sqlstr = "select FileType,ImageIcon,Remark from Dms_FileType";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(sqlstr);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        // Each FileType is followed by a semicolon, so doc, xls and pdf build
                        // doc;xls;pdf; and the last semicolon is cut below to give doc;xls;pdf. No
                        // rows or an error leave the empty string.
                        result = result + dr["FileType"] + ";";
                    }

                }
                if (result.Length > 0)
                {
                    result = result.Substring(0, result.Length - 1);
                }
            }
            catch { }

            return result;
        }


        #endregion
    }
}
