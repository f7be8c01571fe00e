/*
 * UID is the numeric key; UserID is the login name given to login.
 */
namespace DMS.Entity
{
    /// <summary>
    /// 用户
    /// </summary>
    public class DMS_User
    {
        public int UID { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public bool IsEnable { get; set; }
    }
}
