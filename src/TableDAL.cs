/*
 * Declares TableDAL, an ITableDAL implementation whose body holds only an empty public
 * constructor.
 */
#region DataBind

using System.Data.Common;
using DMS.DBCommon;
using DMS.DBHelper.DataProvider;
using DMS.IDAL;

#endregion

namespace DMS.AccessDAL
{
    public class TableDAL:ITableDAL   
   
   
    {
        #region Constructor
        public TableDAL()
        { }
        #endregion
    }
}
