/*
 * Data access for the document store: users, a folder tree of file records with versions, locks
 * and a recycle bin, a knowledge-system tree linked to files, temporary files, scanned-file
 * comparison, links from file to file and from file to note, notebooks with notes, and plans with
 * plan items. Most writes return an int status, which the tests read as 1 for done and negative
 * for refused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DMS.Entity;

namespace DMS.IDAL
{
    /// <summary>
    /// 文档管理数据访问接口
    /// </summary>
    public interface IDmsDAL
    {
        DataTable GetUserInfo();
        bool ExecSql(string sqlstr);
        DMS_User login(string user, string pwd);
        /// <summary>
        /// Gives 1 when changed, -3 for a wrong old password and -2 for a uid with no user, as the
        /// tests expect.
        /// </summary>
        int PasswordChange(int uid, string oldpwd, string newpwd);
        IList SelectFolder();
        List<DMS_FolderTree> SelectChildFolder(int folderID);
        /// <summary>
        /// Returns the new id, or -2 when the name is already taken under that parent.
        /// </summary>
        int dms_AddFolder(int parentid, string folderName, string remarks);
        bool dms_RenameFolder(int id, string folderName, string remarks, int changetype);
        int dms_delFolder(int id, bool delfolder);
        DataSet getFolderInfo(int folderID);
        /// <summary>
        /// fileType 0 lists files not deleted, 1 locked ones, 2 those in the recycle bin and 9 all;
        /// folderID 0 covers every folder.
        /// </summary>
        List<DMS_FileList> getFolderFile(int folderID, int fileType);
        DMS_FileList getFolderFile(int folderID, string filename);
        bool dms_FolderMove(int id, int parentID);
        IList SelectZSTX();
        List<DMS_FolderTree> SelectChildZSTX(int ZSTXID);
        int dms_AddZSTX(int parentid, string zstxName, string remarks);
        int dms_renameZSTX(int id, string zstxname, string remarks);
        int dms_ZSTXMove(int id, int parentID);
        /// <summary>
        /// Gives -1 while the node has children, -3 while files are linked, -4 for a system node
        /// and 1 when deleted.
        /// </summary>
        int dms_delZSTX(int id);
        List<DMS_FileList> getZSTXFile(int zstxID);
        bool dms_zstxfile(int fileid, int zstxId, int operType);
        List<DMS_FileList> getTempFile(int Isall);
        /// <summary>
        /// trantype 1 adds the file at a path; 2 changes the date and 3 removes, both taking the id
        /// as text. A repeated add or a missing id gives -2.
        /// </summary>
        int tempFileTran(string filename, int trantype, string VaildDate);
        DMS_FileList getFileInfo(int fileID);
        string getFileInfo(int fileID, string fieldName);
        bool dms_filecreate(int folderID, string fileName, double filesize, string filetype, string FileCreateBy, string FileMD5, string FilePath);
        bool dms_fileUpdate(int fileID, int fileVer, string fileName, double filesize, string oldFileCreateBy, string FileCreateBy, string FileVerDate, string filemd5, string FilePath);
        bool dms_fileLock(int fileID, bool isLock);
        bool dms_fileRename(int fileID, string newFileName);
        /// <summary>
        /// 1 moves the file to the recycle bin, 2 restores it, 3 deletes the record; a locked file
        /// gives -1.
        /// </summary>
        int dms_filedelete(int fileID, int deletetype);
        int dms_fileremark(int fileid, string remark);
        bool dms_fileTranClear();
        int dms_fileTranInsert(DMS_FileList filelist, string LeftText, string RightText, string FileMD5);
        List<DMS_FileList> dms_fileTranAlikeQuery();
        List<DMS_FileList> dms_fileTranlikeQuery();
        List<DMS_FileList> dms_fileTrannotlikeQuery();
        /// <summary>
        /// FindType 1 searches by type (allType for any), 2 by part of the name, 3 by a SQL
        /// condition such as FileSize&lt;1000.
        /// </summary>
        List<DMS_FileList> dms_fileFind(string findtext, int FindType);
        int dms_fileLinkfiledel(int fileID1, int fileID2);
        List<DMS_FileList> dms_fileLinkfileQuery(int fileID);
        int dms_fileLinkfileAdd(int fileID1, int fileID2);
        IList SelectNoteBook();
        int dms_AddNoteBook(string NoteBookName, string remarks);
        int dms_RenameNoteBook(int NoteBookID, string NoteBookName, string remarks, int changetype);
        int dms_delNoteBook(int ID);
        List<DMS_NoteList> SelectNote(int NoteBookID);
        DataTable SelectNoteTable(int NoteBookID);
        int dms_AddNote(DMS_NoteList notelist);
        int dms_EditNoteBookList(DMS_NoteList notelist);
        int dms_delNote(int ID);
        int dms_filelinkNote(int fileid, string filename, int noteID, int linktype, int operType);
        IList SelectPlan();
        int dms_AddPlan(string PlanName, string remarks);
        int dms_RenamePlan(int PlanID, string PlanName, string remarks, int changetype);
        int dms_delPlan(int ID);
        List<DMS_PlanList> SelectPlanList(int PlanID);
        DataTable SelectPlanListTable(int PlanID);
        DataTable SelectWaitPlanListTable();
        DataTable SelectValidatePlanList();
        int dms_AddPlanlist(DMS_PlanList Planlist);
        int dms_EditPlanlist(DMS_PlanList Planlist);
        int dms_delPlanList(int ID);
        int dms_Message(string sqlstr);
        DataSet GetFileType();
        string GetFileType(string type1);
    }
}
