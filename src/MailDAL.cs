/*
 * Stores and queries the mail module's data in an Access database over OleDb: contact groups and
 * contacts, a blacklist of addresses, and the mailbox folders. Each method builds one or more SQL
 * strings and runs them through Provider.Instance(Conn, DbContext), using Execute for writes and
 * DataTable for reads. Message content sits in DMS_EMailInfo, and the inbox, sent, draft and trash
 * tables hold rows that point to it by emailid. The insert methods therefore write the content
 * row, read back its id and then add the folder row. DeleteOutboxs and DeleteDrafts copy ids into
 * the trash, and DeleteTrash removes the content. Text is passed through SqlText and ids through
 * SqlIdList before being spliced into SQL, and most methods swallow exceptions, returning null, 0
 * or nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using DMS.IDAL;
using DMS.DBHelper.DataProvider;


namespace DMS.AccessDAL
{
  /// <summary>
  /// Conn and DbContext are not declared here, so they come from the ConnInfo base. The constructor
  /// sets both, and every query passes both to Provider.Instance.
  /// </summary>
  public class MailDAL :DMS.DBCommon.ConnInfo,IDAL.IMailDAL
    {
      /// <summary>
      /// 构造函数
      /// </summary>
      /// <param name="objConn">数据库连接对象</param>
      public MailDAL(object objConn)
      {
        // Marks the connection as Access over OleDb, so the provider picks that dialect. The
        // queries below use Access forms such as "delete * from" and boolean literals true/false.
        DbContext = DBCommon.ConnInfo.DBType.AccessOleDb;
        // A plain cast, so an object that is not an IDbConnection throws InvalidCastException
        // here, before any query can run.
        Conn = (IDbConnection)objConn;
      }
     #region 通讯录对象处理
      /// <summary>
      /// 获取通讯录分组信息表
      /// </summary>
      /// <returns></returns>
      public DataTable GetContactsGroup()
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // Groups come back ordered by SortID, and groups with the same SortID fall back to ID
          // order.
          SqlStr.AppendFormat(" select * from DMS_ContactsGroup   order by SortID,ID");
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          // A failed query gives null instead of an empty table, so callers must test for null
          // before reading Rows.
          return null;
        }
      }

      /// <summary>
      /// 删除分组
      /// </summary>
      /// <param name="id"></param>
      public void DeleteContactsGroup(string id)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // SqlIdList turns a non-numeric id into NULL, and "id=NULL" matches no row, so nothing
          // is deleted. Any error is swallowed, and the caller gets no signal either way.
          SqlStr.AppendFormat(" delete * from DMS_ContactsGroup   where id={0}", SqlIdList(id));
          Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
        }
        catch
        {
        }
      }

      /// <summary>
      /// 获取联系人信息
      /// </summary>
      /// <param name="groupid"></param>
      /// <returns></returns>
      public DataTable GetContacts(int groupid)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // groupid is an int, so it is formatted straight in without SqlIdList. Contacts are
          // listed newest first by addtime.
          SqlStr.AppendFormat(" select * from DMS_Contacts where GroupID={0}   order by addtime desc", groupid);
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 联系人查询
      /// </summary>
      /// <param name="level">0为全部，1为按组ID，2为按联系人ID</param>
      /// <param name="id">按级别所传的ID</param>
      /// <returns></returns>
      public DataTable GetContactsByWhere(int level,string id)
      {
        try
        {
          string SqlWhere = string.Empty;
          // Level 0 and any level other than 1 or 2 leave SqlWhere empty, so the query returns
          // every contact.
          switch(level)
          {
             case 0:
              break;
             case 1:
              // Level 1 filters on the group's ID through the join alias b, which returns all
              // contacts of that group.
              SqlWhere = string.Format(" And b.ID={0} ", SqlIdList(id));
              break;
             case 2:
              // Level 2 filters on the contact's own ID through alias a.
              SqlWhere = string.Format(" And a.ID={0} ", SqlIdList(id));
              break;
          }
          StringBuilder SqlStr = new StringBuilder();
          // "where 1=1" lets SqlWhere start with "And" whether or not a filter was added. The left
          // join keeps contacts whose group row is missing, and for those groupname is null.
          SqlStr.AppendFormat(" select a.id,a.groupid,b.groupname,a.displayname,a.email,a.phone from DMS_Contacts a\r\nleft join DMS_ContactsGroup b on  a.groupid=b.id  where 1=1 {0}  order by a.addtime desc",SqlWhere);
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }
      /// <summary>
      /// 个性化查询
      /// </summary>
      /// <param name="id"></param>
      /// <param name="groupid"></param>
      /// <param name="displayname"></param>
      /// <param name="email"></param>
      /// <param name="phone"></param>
      /// <returns></returns>
      public DataTable GetContactsByWhere(string id, string groupid, string displayname, string email, string phone)
      {
        try
        {
          string SqlWhere = string.Empty;
          // An empty string skips a filter, and the filters that are given combine with AND. A
          // null id is not equal to "", so it reaches SqlIdList, becomes NULL and matches nothing.
          if (id != "")
            SqlWhere += string.Format(" And a.ID ={0} ", SqlIdList(id));
          if(groupid!="")
            SqlWhere+= string.Format(" and a.groupid={0} ",SqlIdList(groupid));
          if(displayname!="")
             SqlWhere+= string.Format(" and a.displayname like '%{0}%' ",SqlText(displayname));
          if(email!="")
             SqlWhere+= string.Format(" and a.email like '%{0}%' ",SqlText(email));
          if(phone!="")
             SqlWhere+= string.Format(" and a.phone like '%{0}%' ",SqlText(phone));
          StringBuilder SqlStr = new StringBuilder();
          SqlStr.AppendFormat(" select a.id,a.groupid,b.groupname,a.displayname,a.email,a.phone from  DMS_Contacts a left join DMS_ContactsGroup b on a.groupid=b.id where 1=1 {0} order by a.addtime desc",SqlWhere);
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 验证分组名是否存在
      /// </summary>
      /// <param name="groupname">分组名</param>
      /// <returns>同名分组的记录表</returns>
      public DataTable IsExitGroup(string groupname)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // An exact name match. An empty table means the name is unused, and null means the query
          // failed.
          SqlStr.AppendFormat("  select * from DMS_ContactsGroup   where Groupname='{0}' ", SqlText(groupname));
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 添加或修改分组
      /// </summary>
      /// <param name="groupname">分组名</param>
      /// <param name="sortid">排序</param>
      /// <param name="type">操作状态</param>
      public void SaveGroup(string groupname, string sortid,string type)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // The type string chooses the statement. For any value other than "update" or "insert"
          // the builder stays empty, and that empty text is still passed to Execute inside the
          // try.
          if (type == "update")
          {
            // Update finds the group by its name and changes only sortid. A non-numeric sortid
            // becomes NULL through SqlIdList.
            SqlStr.AppendFormat("  update DMS_ContactsGroup set sortid={1}  where Groupname='{0}' ", SqlText(groupname),SqlIdList(sortid));           
          }
          else if(type == "insert")
          {
            // Insert writes sortid as a quoted text literal through SqlText, not through SqlIdList
            // as the update does.
            SqlStr.AppendFormat("  insert into DMS_ContactsGroup (Groupname,sortid) values('{0}','{1}')  ", SqlText(groupname),SqlText(sortid));           
          }
          Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
        }
        catch
        {
        }
      }

      /// <summary>
      /// 联系人保存
      /// </summary>
      /// <param name="id">ID为0时新增，大于0时为修改</param>
      /// <param name="groupid"></param>
      /// <param name="displayname"></param>
      /// <param name="email"></param>
      /// <param name="phone"></param>
      public void SaveContacts(string id, string groupid, string displayname, string email, string phone)
      {
        // This method has no try/catch, so database errors reach the caller.
        StringBuilder SqlStr = new StringBuilder();
        // Only the exact string "0" inserts. "12" updates the row with id=12, and "abc" becomes
        // id=NULL, which updates no row.
        if (id == "0")
        {
          SqlStr.AppendFormat(" insert into DMS_Contacts (groupid,displayname,email,phone) values ({0},'{1}','{2}','{3}') ",  SqlIdList(groupid), SqlText(displayname), SqlText(email), SqlText(phone));
        }
        else
        {
          SqlStr.AppendFormat(" update  DMS_Contacts  set groupid={1},displayname='{2}',email='{3}',phone='{4}' where id={0} ",SqlIdList(id), SqlIdList(groupid), SqlText(displayname), SqlText(email), SqlText(phone));
        }
        Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
      }

      /// <summary>
      /// 联系人转组时，执行更新索引
      /// </summary>
      /// <param name="oldGroupid"></param>
      public void UpdateContactsGroupID(string oldGroupid)
      {
          StringBuilder SqlStr = new StringBuilder();
          // This moves every contact of the group to group 1. Errors propagate to the caller.
          SqlStr.AppendFormat(" update  DMS_Contacts  set groupid=1 where groupid={0} ", SqlIdList(oldGroupid));       
        // A non-numeric oldGroupid becomes NULL, so "groupid=NULL" matches no contact and nothing
        // moves.
        Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
      }
#endregion
      #region 邮件垃圾过滤设置
      /// <summary>
      /// 删除邮件垃圾过滤列表
      /// </summary>
      /// <param name="idList"></param>
      public void DeleteBlackList(string idList)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // idList is comma-separated, so " 3, 7" becomes "in (3,7)". If any one part is not a
          // number the whole list becomes NULL and nothing is deleted.
          SqlStr.AppendFormat(" delete * from DMS_BlackList where id in ({0}) ", SqlIdList(idList));
          Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
        }
        catch
        {
        }
      }

      /// <summary>
      /// 添加邮件垃圾过滤列表
      /// </summary>
      /// <param name="email"></param>
      public void AddBlackList(string email)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // Only the address column is written. Quotes in the address are doubled by SqlText.
          SqlStr.AppendFormat(" insert into DMS_BlackList(email) values('{0}') ", SqlText(email));
          Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
        }
        catch
        {
        }
      }

      /// <summary>
      /// 查询邮件垃圾过滤列表
      /// </summary>
      /// <param name="email"></param>
      /// <returns></returns>
      public DataTable GetBlackList(string email)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // email.Trim() throws on null inside the try, which makes the method return null. An
          // empty or blank email gives like '%%', which lists every entry, newest first.
          SqlStr.AppendFormat(" select * from DMS_BlackList where email like '%{0}%' order by Addtime desc ", SqlText(email.Trim()));
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }
      #endregion

      #region 邮箱

      /// <summary>
      /// 插入接收邮件数据
      /// </summary>
      /// <param name="EmailFrom">发件人</param>
      /// <param name="EmailTo">收件人</param>
      /// <param name="EmailSubject">主题</param>
      /// <param name="EmailBody">内容</param>
      /// <param name="EmailAttach">附件</param>
      /// <param name="IsReaded">是否已读</param>
      /// <param name="IsReply">是否已回复</param>
      /// <param name="IsForward">是否已转发</param>
      /// <param name="IsAttach">是否带附件</param>
      /// <returns></returns>
      public int InsertInboxMailInfo(string EmailFrom, string EmailTo, string EmailSubject, string EmailBody, string EmailAttach, char IsReaded, char IsReply, char IsForward, char IsAttach, string UID, string intoTime)
      {
        // rs ends up holding the affected-row count of the last statement that ran, or 0 after any
        // exception.
        int rs = 0;
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //新接收邮件信息
          SqlStr.AppendFormat(" insert into DMS_EMailInfo(EmailFrom,EmailTo,EmailSubject,EmailBody,EmailAttach,IsReaded,IsReply,IsForward,IsAttach,intoTime) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}') ", SqlText(EmailFrom), SqlText(EmailTo), SqlText(EmailSubject), SqlText(EmailBody.Replace("\r\n","")), SqlText(EmailAttach), SqlText(IsReaded), SqlText(IsReply), SqlText(IsForward), SqlText(IsAttach), SqlText(intoTime));
          // The content row must exist before its id can be read, so this insert comes first.
          rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
          // If the content insert affected no row, the lookup and the inbox insert are skipped and
          // 0 is returned.
          if (rs > 0)
          {
            // Clears the builder so it can be reused for the next statement.
            SqlStr.Remove(0, SqlStr.Length);
            //获得当前新增记录ID值
            SqlStr.AppendFormat(" select Max(id) as mailid  from  DMS_EMailInfo ");
            DataTable dt = Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
            // If the lookup gives no table or no row, no inbox row is written, and rs keeps the
            // count of 1 from the content insert.
            if (dt != null && dt.Rows.Count > 0)
            {
              SqlStr.Remove(0, SqlStr.Length);
              //插入收件箱
              SqlStr.AppendFormat(" insert into DMS_EMailInbox (emailid,UID) values({0},'{1}') ", dt.Rows[0]["mailid"].ToString(), SqlText(UID));
              rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
            }
          }
        }
        catch
        {
          rs = 0;
        }
        return rs;
      }
      /// <summary>
      /// 插入已发邮件数据
      /// </summary>
      /// <param name="EmailFrom">发件人</param>
      /// <param name="EmailTo">收件人</param>
      /// <param name="EmailSubject">主题</param>
      /// <param name="EmailBody">内容</param>
      /// <param name="EmailAttach">附件</param>
      /// <param name="IsReaded">是否已读</param>
      /// <param name="IsReply">是否已回复</param>
      /// <param name="IsForward">是否已转发</param>
      /// <param name="IsAttach">是否带附件</param>
      /// <param name="SendState">发送结果</param>
      /// <param name="errorMsg">发送失败原因</param>
      /// <returns></returns>
      public int InsertSentMailInfo(string EmailFrom, string EmailTo, string EmailSubject, string EmailBody, string EmailAttach, char IsReaded, char IsReply, char IsForward, char IsAttach, string SendState, string errorMsg)
      {
        // Follows the same three steps as InsertInboxMailInfo, but the folder row goes to
        // DMS_EMailSent and intoTime is not written.
        int rs = 0;
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //新增邮件信息
          SqlStr.AppendFormat(" insert into DMS_EMailInfo(EmailFrom,EmailTo,EmailSubject,EmailBody,EmailAttach,IsReaded,IsReply,IsForward,IsAttach) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}') ", SqlText(EmailFrom), SqlText(EmailTo), SqlText(EmailSubject), SqlText(EmailBody.Replace("\r\n","")),SqlText(EmailAttach), SqlText(IsReaded), SqlText(IsReply), SqlText(IsForward), SqlText(IsAttach));
          rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
          if (rs > 0)
          {
            SqlStr.Remove(0, SqlStr.Length);
            //获得当前新增记录ID值
            SqlStr.AppendFormat(" select Max(id) as mailid  from  DMS_EMailInfo ");
            // The largest id again stands for the content row inserted just above.
            DataTable dt = Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
              SqlStr.Remove(0, SqlStr.Length);
              //插入已发邮件箱
              SqlStr.AppendFormat(" insert into DMS_EMailSent (emailid,sendState,errormsg) values({0},'{1}','{2}') ", dt.Rows[0]["mailid"].ToString(), SqlText(SendState), SqlText(errorMsg));
              rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
            }
          }
        }
        catch
        {
          rs = 0;
        }
        return rs;
      }
      /// <summary>
      /// 插入草稿箱邮件数据
      /// </summary>
      /// <param name="EmailFrom">发件人</param>
      /// <param name="EmailTo">收件人</param>
      /// <param name="EmailSubject">主题</param>
      /// <param name="EmailBody">内容</param>
      /// <param name="EmailAttach">附件</param>
      /// <param name="IsReaded">是否已读</param>
      /// <param name="IsReply">是否已回复</param>
      /// <param name="IsForward">是否已转发</param>
      /// <param name="IsAttach">是否带附件</param>
      /// <returns></returns>
      public int InsertDraftMailInfo(string EmailFrom, string EmailTo, string EmailSubject, string EmailBody, string EmailAttach, char IsReaded, char IsReply, char IsForward, char IsAttach)
      {
        // Follows the same steps as InsertSentMailInfo, but the folder row in DMS_EMailDraft holds
        // only the mail id.
        int rs = 0;
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //新增邮件信息
          SqlStr.AppendFormat(" insert into DMS_EMailInfo(EmailFrom,EmailTo,EmailSubject,EmailBody,EmailAttach,IsReaded,IsReply,IsForward,IsAttach) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}') ", SqlText(EmailFrom), SqlText(EmailTo), SqlText(EmailSubject), SqlText(EmailBody.Replace("\r\n","")), SqlText(EmailAttach), SqlText(IsReaded), SqlText(IsReply), SqlText(IsForward), SqlText(IsAttach));
          rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
          if (rs > 0)
          {
            SqlStr.Remove(0, SqlStr.Length);
            //获得当前新增记录ID值
            SqlStr.AppendFormat(" select Max(id) as mailid  from  DMS_EMailInfo ");
            DataTable dt = Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
            if (dt != null && dt.Rows.Count > 0)
            {
              SqlStr.Remove(0, SqlStr.Length);
              //插入草稿箱
              SqlStr.AppendFormat(" insert into DMS_EMailDraft (emailid) values({0}) ", dt.Rows[0]["mailid"].ToString());
              rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
            }
          }
        }
        catch
        {
          rs = 0;
        }
        return rs;
      }
        
      /// <summary>
      /// 获取邮箱内的最大或最小ID
      /// </summary>
      /// <param name="isMax"></param>
      /// <param name="condition"></param>
      /// <returns></returns>
      public DataTable GetEmailIDByInboxCondition(bool isMax, string condition)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //附加条件
          string SqlWhere = string.Empty;
          // A non-empty condition is appended as written after " and ". It may refer to alias a
          // for the inbox table or b for DMS_EMailInfo.
          if (condition != "")
          {
            SqlWhere += " and " + condition;
          }
          if (isMax)
          {
            // The aggregate yields a one-row, one-column table whose value is null when no row
            // qualifies. isMax chooses between MAX and MIN.
            SqlStr.AppendFormat(" select MAX(a.EmailID) from DMS_EMailInbox a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by 1 desc  ", SqlWhere);
          }
          else
          {
            SqlStr.AppendFormat(" select MIN(a.EmailID) from DMS_EMailInbox a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by 1 desc  ", SqlWhere);
          }
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 获取已发邮箱内的最大或最小ID
      /// </summary>
      /// <param name="isMax"></param>
      /// <param name="condition"></param>
      /// <returns></returns>
      public DataTable GetEmailIDByOutboxCondition(bool isMax, string condition)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //附加条件
          string SqlWhere = string.Empty;
          // Works like the inbox version, but over DMS_EMailSent.
          if (condition != "")
          {
            SqlWhere += " and " + condition;
          }
          if (isMax)
          {
            SqlStr.AppendFormat(" select MAX(a.EmailID) from DMS_EMailSent a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by 1 desc  ", SqlWhere);
          }
          else
          {
            SqlStr.AppendFormat(" select MIN(a.EmailID) from DMS_EMailSent a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by 1 desc  ", SqlWhere);
          }
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 获取草稿箱邮箱内的最大或最小ID
      /// </summary>
      /// <param name="isMax"></param>
      /// <param name="condition"></param>
      /// <returns></returns>
      public DataTable GetEmailIDByDraftCondition(bool isMax, string condition)
      {
        try
        {
          // Works like the inbox version, but over DMS_EMailDraft.
          StringBuilder SqlStr = new StringBuilder();
          //附加条件
          string SqlWhere = string.Empty;
          if (condition != "")
          {
            SqlWhere += " and " + condition;
          }
          if (isMax)
          {
            SqlStr.AppendFormat(" select MAX(a.EmailID) from DMS_EMailDraft a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by 1 desc  ", SqlWhere);
          }
          else
          {
            SqlStr.AppendFormat(" select MIN(a.EmailID) from DMS_EMailDraft a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by 1 desc  ", SqlWhere);
          }
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 获取收件箱的邮件集合
      /// </summary>
      /// <param name="id"></param>
      /// <param name="isReaded"></param>
      /// <param name="isReply"></param>
      /// <param name="isForward"></param>
      /// <param name="haveAttach"></param>
      /// <param name="anotherCondition"></param>
      /// <returns></returns>
      public DataTable GetEmailInfoByInboxCondition(int id, string isReaded, string isReply, string isForward, string haveAttach, string anotherCondition)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //附加条件
          string SqlWhere = string.Empty;
          // The id filters on the mail's id (emailid). A value of 0 or less adds no filter.
          if (id > 0)
          {
            SqlWhere += string.Format(" and a.emailid={0} ", id);
          }
          // Each flag accepts "true" or "false" in any case and with surrounding spaces. An empty
          // string or any other text adds no filter. A null flag throws at Trim, and the catch
          // returns null.
          if (isReaded != "")
          {
            if (isReaded.Trim().ToLower() == "true")
            {
              SqlWhere += " and b.IsReaded=true ";
            }
            else if (isReaded.Trim().ToLower() == "false")
            {
              SqlWhere += " and b.IsReaded=false ";
            }
          }
          if (isReply != "")
          {
            if (isReply.Trim().ToLower() == "true")
            {
              SqlWhere += " and b.isReply=true ";
            }
            else if (isReply.Trim().ToLower() == "false")
            {
              SqlWhere += " and b.isReply=false ";
            }
          }
          if (isForward != "")
          {
            if (isForward.Trim().ToLower() == "true")
            {
              SqlWhere += " and b.isForward=true ";
            }
            else if (isForward.Trim().ToLower() == "false")
            {
              SqlWhere += " and b.isForward=false ";
            }
          }
          if (haveAttach != "")
          {
            if (haveAttach.Trim().ToLower() == "true")
            {
              SqlWhere += " and b.IsAttach=true ";
            }
            else if (haveAttach.Trim().ToLower() == "false")
            {
              SqlWhere += " and b.IsAttach=false ";
            }
          }
          // Appended as written after " and ". It can use alias a for the inbox table and b for
          // DMS_EMailInfo.
          if (anotherCondition != "")
          {
            SqlWhere += " and " + anotherCondition;
          }
          // Returns every content column plus the inbox UID, newest intoTime first.
          SqlStr.AppendFormat(" select b.*,a.UID from DMS_EMailInbox a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by b.intotime desc  ", SqlWhere);
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 获取已发邮件箱的邮件集合
      /// </summary>
      /// <param name="id"></param>
      /// <param name="haveAttach"></param>
      /// <param name="sendState"></param>
      /// <returns></returns>
      public DataTable GetEmailInfoByOutboxCondition(int id, string haveAttach, string sendState)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //附加条件
          string SqlWhere = string.Empty;
          // An id of 0 or less adds no filter, so every sent mail is returned.
          if (id > 0)
          {
            SqlWhere += string.Format(" and a.emailid={0} ", id);
          }
          if (haveAttach != "")
          {
            if (haveAttach.Trim().ToLower() == "true")
            {
              SqlWhere += " and b.IsAttach=true ";
            }
            else if (haveAttach.Trim().ToLower() == "false")
            {
              SqlWhere += " and b.IsAttach=false ";
            }
          }
          // "ok" and "no", in any case, map to the stored literals written by InsertSentMailInfo.
          // Any other value adds no filter.
          if (sendState != "")
          {
            if (sendState.Trim().ToLower() == "ok")
            {
              SqlWhere += " and a.sendstate='ok' ";
            }
            else if (sendState.Trim().ToLower() == "no")
            {
              SqlWhere += " and a.sendstate='no' ";
            }
          }
          // Adds the send state and error message from the sent row to the content columns.
          SqlStr.AppendFormat(" select b.*, a.sendstate,a.ErrorMsg from DMS_EMailSent a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by b.intotime desc  ", SqlWhere);
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 获取草稿箱邮件集合
      /// </summary>
      /// <param name="id"></param>
      /// <param name="haveAttach"></param>
      /// <returns></returns>
      public DataTable GetEmailInfoByDraftCondition(int id, string haveAttach)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //附加条件
          string SqlWhere = string.Empty;
          if (id > 0)
          {
            SqlWhere += string.Format(" and a.emailid={0} ", id);
          }
          if (haveAttach != "")
          {
            if (haveAttach.Trim().ToLower() == "true")
            {
              SqlWhere += " and b.IsAttach=true ";
            }
            else if (haveAttach.Trim().ToLower() == "false")
            {
              SqlWhere += " and b.IsAttach=false ";
            }
          }
          // The draft folder can only be filtered by id and attachment.
          SqlStr.AppendFormat(" select b.* from DMS_EMailDraft a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by b.intotime desc  ", SqlWhere);
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 删除已发邮件
      /// </summary>
      /// <param name="idList"></param>
      /// <returns></returns>
      public int DeleteOutboxs(string idList)
      {
        int rs = 0;
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //先移到废件箱
          if (idList != "")
          {
            // Splits the raw list so that each id gets its own trash row. For "5,8", two inserts
            // run, one for 5 and one for 8, and then one delete runs with "in (5,8)". A part that
            // is not a number is inserted as NULL.
            string[] idArray = idList.Trim().Split(new char[] { ',' });
            foreach (string aId in idArray)
            {
              SqlStr.Remove(0, SqlStr.Length);
              SqlStr.AppendFormat(" insert into  DMS_EMailTrash (emailID) values({0}) ", SqlIdList(aId));
              Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
            }
            //删除已发
            SqlStr.Remove(0, SqlStr.Length);
            // Only the sent link rows are removed. The DMS_EMailInfo rows stay, so the trash join
            // can still show their content. rs counts the sent rows deleted and leaves out the
            // trash inserts.
            SqlStr.AppendFormat("Delete * from DMS_EMailSent where emailid in ({0}) ", SqlIdList(idList));
            rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
          }
        }
        catch
        {
          rs = 0;
        }
        return rs;
      }

      /// <summary>
      /// 删除草稿
      /// </summary>
      /// <param name="idList"></param>
      /// <returns></returns>
      public int DeleteDrafts(string idList)
      {
        int rs = 0;
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //先移到废件箱
          if (idList != "")
          {
            // Same steps as DeleteOutboxs, applied to DMS_EMailDraft.
            string[] idArray = idList.Trim().Split(new char[] { ',' });
            foreach (string aId in idArray)
            {
              SqlStr.Remove(0, SqlStr.Length);
              SqlStr.AppendFormat(" insert into  DMS_EMailTrash (emailID) values({0}) ", SqlIdList(aId));
              Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
            }
            //删除草稿
            SqlStr.Remove(0, SqlStr.Length);
            SqlStr.AppendFormat("Delete * from DMS_EMailDraft where emailid in ({0}) ", SqlIdList(idList));
            // rs counts the draft rows removed. The content rows stay so that the trash can still
            // show them.
            rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
          }
        }
        catch
        {
          rs = 0;
        }
        return rs;
      }

      /// <summary>
      /// 清空废件箱
      /// </summary>
      /// <param name="idList"></param>
      /// <returns></returns>
      public int DeleteTrash(string idList)
      {
        int rs = 0;
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // An empty idList does nothing and returns 0.
          if (idList != "")
          {
            // The content rows are deleted first, and the trash link rows second. The returned
            // count comes only from the second delete.
            SqlStr.AppendFormat(" Delete * from  DMS_EMailInfo where id in ({0}) ", SqlIdList(idList));
            Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());

            SqlStr.Remove(0, SqlStr.Length);
            SqlStr.AppendFormat("Delete * from DMS_EMailTrash where emailid in ({0}) ", SqlIdList(idList));
            // Returns the number of trash rows removed, for example 2 for "5,8" when both ids were
            // in the trash.
            rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
          }
        }
        catch
        {
          rs = 0;
        }
        return rs;
      }

      /// <summary>
      /// 获取废件箱的邮件集合
      /// </summary>
      /// <param name="id"></param>
      /// <param name="isreaded"></param>
      /// <param name="haveAttach"></param>
      /// <returns></returns>
      public DataTable GetEmailInfoByTrashCondition(int id, string isreaded, string haveAttach)
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          //附加条件
          string SqlWhere = string.Empty;
          // An id of 0 or less adds no filter, so every trash entry is returned.
          if (id > 0)
          {
            SqlWhere += string.Format(" and a.emailid={0} ", id);
          }
          // Accepts "true" or "false" in any case. An empty string or other text adds no filter,
          // and null throws at Trim, which the catch turns into null.
          if (isreaded != "")
          {
            if (isreaded.Trim().ToLower() == "true")
            {
              SqlWhere += " and b.isreaded=true ";
            }
            else if (isreaded.Trim().ToLower() == "false")
            {
              SqlWhere += " and b.isreaded=false ";
            }
          }
          if (haveAttach != "")
          {
            if (haveAttach.Trim().ToLower() == "true")
            {
              SqlWhere += " and b.IsAttach=true ";
            }
            else if (haveAttach.Trim().ToLower() == "false")
            {
              SqlWhere += " and b.IsAttach=false ";
            }
          }
          // The left join keeps trash rows whose content row is gone, and their b columns come
          // back null.
          SqlStr.AppendFormat(" select b.* from DMS_EMailTrash a left join DMS_EMailInfo b on a.emailid=b.id  where 1=1 {0} order by b.intotime desc  ", SqlWhere);
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }

      /// <summary>
      /// 获取所有曾经下载的邮件的唯一标识
      /// </summary>
      /// <returns></returns>
      public DataTable GetServerUID()
      {
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          // Returns the UID of every inbox row in no set order, which lists the server message ids
          // already stored by InsertInboxMailInfo.
          SqlStr.Append( " select UID from DMS_EMailInBox  ");
          return Provider.Instance(Conn, DbContext).DataTable(SqlStr.ToString());
        }
        catch
        {
          return null;
        }
      }
      
      /// <summary>
      /// 更新邮件状态
      /// </summary>
      /// <param name="id"></param>
      /// <param name="IsReaded"></param>
      /// <param name="IsReply"></param>
      /// <param name="IsForward"></param>
      /// <param name="IsAttach"></param>
      /// <returns></returns>
      public int SetEmailInfoState(string id, char IsReaded, char IsReply, char IsForward, char IsAttach)
      {
        int rs = 0;
        try
        {
          StringBuilder SqlStr = new StringBuilder();
          string SqlSet = string.Empty;
          //只更新行数据的状态
          if (IsReaded != '0')
          {
            SqlSet += string.Format(",IsReaded='{0}' ", SqlText(IsReaded));
          }
          if (IsReply != '0')
          {
            SqlSet += string.Format(",IsReply='{0}' ", SqlText(IsReply));
          }
          if (IsForward != '0')
          {
            SqlSet += string.Format(",IsForward='{0}' ", SqlText(IsForward));
          }
          if (IsAttach != '0')
          {
            SqlSet += string.Format(",IsAttach='{0}' ", SqlText(IsAttach));
          }
          // If all four flags are '0', no statement runs and 0 is returned.
          if (SqlSet != "")
          {
            // Each piece starts with a comma, so the leading one is trimmed. For example,
            // IsReaded='1' with the others '0' gives "update DMS_EMailInfo set IsReaded='1' where
            // id=42" for id "42".
            SqlStr.AppendFormat(" update DMS_EMailInfo set {0} where id={1}", SqlSet.TrimStart(new char[] { ',' }), SqlIdList(id));
            rs = Provider.Instance(Conn, DbContext).Execute(SqlStr.ToString());
          }
        }
        catch
        {
          rs = 0;
        }
        return rs;
      }
      #endregion

      #region SQL 值处理
      /// <summary>
      /// 转义字符串值中的单引号
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      private static string SqlText(object value)
      {
        // Null becomes an empty string, and other values use ToString with every single quote
        // doubled. O'Brien becomes O''Brien, so the value stays inside one quoted literal.
        return value == null ? string.Empty : value.ToString().Replace("'", "''");
      }

      /// <summary>
      /// 校验以逗号分隔的数字ID，非法时返回NULL
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      private static string SqlIdList(string value)
      {
        // Null gives the SQL keyword NULL, which matches nothing in the "=" and "in" comparisons
        // above.
        if (value == null)
          return "NULL";
        // The string is split on commas, and every part must parse as a long after trimming. " 3,
        // 007" becomes "3,7", and "-2" stays "-2".
        string[] parts = value.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
        {
          long number;
          if (!long.TryParse(parts[i].Trim(), out number))
            return "NULL";
          // Writing back the parsed number normalises the part, which drops spaces and leading
          // zeros.
          parts[i] = number.ToString();
        }
        return string.Join(",", parts);
      }
      #endregion
    }
}
