/*
 * Data access for the mail client: contact groups and contacts, a blacklist of addresses, and the
 * inbox, sent, draft and trash mail stores, each with insert, query-by-condition and delete calls.
 * Results come back as DataTables. Ids for deletes go in as one idList string, and the read,
 * reply, forward and attachment flags go in as single chars.
 */
using System.Data;

namespace DMS.IDAL
{
    /// <summary>
    /// 邮件数据访问接口
    /// </summary>
    public interface IMailDAL
    {
        DataTable GetContactsGroup();
        void DeleteContactsGroup(string id);
        DataTable GetContacts(int groupid);
        DataTable GetContactsByWhere(int level, string id);
        DataTable GetContactsByWhere(string id, string groupid, string displayname, string email, string phone);
        DataTable IsExitGroup(string groupname);
        void SaveGroup(string groupname, string sortid, string type);
        void SaveContacts(string id, string groupid, string displayname, string email, string phone);
        void UpdateContactsGroupID(string oldGroupid);
        void DeleteBlackList(string idList);
        void AddBlackList(string email);
        DataTable GetBlackList(string email);
        /// <summary>
        /// The example passes '0' for all four flags and a UID unique per call; the inbox table it
        /// then reads has ID, EmailFrom, EmailSubject and IntoTime columns.
        /// </summary>
        int InsertInboxMailInfo(string EmailFrom, string EmailTo, string EmailSubject, string EmailBody, string EmailAttach, char IsReaded, char IsReply, char IsForward, char IsAttach, string UID, string intoTime);
        int InsertSentMailInfo(string EmailFrom, string EmailTo, string EmailSubject, string EmailBody, string EmailAttach, char IsReaded, char IsReply, char IsForward, char IsAttach, string SendState, string errorMsg);
        int InsertDraftMailInfo(string EmailFrom, string EmailTo, string EmailSubject, string EmailBody, string EmailAttach, char IsReaded, char IsReply, char IsForward, char IsAttach);
        DataTable GetEmailIDByInboxCondition(bool isMax, string condition);
        DataTable GetEmailIDByOutboxCondition(bool isMax, string condition);
        DataTable GetEmailIDByDraftCondition(bool isMax, string condition);
        DataTable GetEmailInfoByInboxCondition(int id, string isReaded, string isReply, string isForward, string haveAttach, string anotherCondition);
        DataTable GetEmailInfoByOutboxCondition(int id, string haveAttach, string sendState);
        DataTable GetEmailInfoByDraftCondition(int id, string haveAttach);
        int DeleteOutboxs(string idList);
        int DeleteDrafts(string idList);
        int DeleteTrash(string idList);
        DataTable GetEmailInfoByTrashCondition(int id, string isreaded, string haveAttach);
        DataTable GetServerUID();
        int SetEmailInfoState(string id, char IsReaded, char IsReply, char IsForward, char IsAttach);
    }
}
