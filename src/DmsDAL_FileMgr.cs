/*
 * Covers single-file records in tblfile: reading, creating, new versions, locking, renaming,
 * deleting and remarks. Also covers the FILE_Tran staging table and the three views read after it,
 * file search, links between files, notebooks and notes, note–file links, and plans with their
 * items. Every method builds SQL text, runs it through Provider.Instance with Conn and DbContext,
 * and maps the first result table into entity objects or hands back a DataTable. Checks for
 * parents, duplicates or children are separate queries run before the write. Every method catches
 * exceptions and turns them into null, false, an empty list or table, or a negative code.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;

using DMS.Entity;

using DMS.DBHelper.DataProvider;
using System.Text;
using DMS.DBCommon;
using System.Collections;
using System.Collections.Generic;

namespace DMS.AccessDAL
{
    public partial class DmsDAL : ConnInfo, IDAL.IDmsDAL
    {

        #region 文件操作
        /// <summary>
        ///取文件信息（文件的版本，长度等）
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public DMS_FileList getFileInfo(int fileID)
        {
            // Returns null when no tblfile row has fileID or anything throws. Unlike most list
            // readers in the folder code, it also fills filemd5.
            DMS_FileList dms = null;
            try
            {
                string strSql = "select * from tblfile where Id=" + fileID;

                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    dms = new DMS_FileList();
                    dms.id = int.Parse(dr["id"].ToString());
                    dms.fileName = dr["FileName"].ToString();
                    dms.filePath = dr["FilePath"].ToString();
                    dms.fullFileName = dr["FileName"].ToString();
                    // Uses the same size rule as the lists: below 1048576 bytes in KB, otherwise
                    // in MB, with two decimals.
                    if (int.Parse(dr["filesize"].ToString()) < 1048576)
                    {
                        dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024).ToString("0.00") + "KB";
                    }
                    else
                    {
                        dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024 / 1024).ToString("0.00") + "MB";
                    }

                    dms.fileType = dr["FileType"].ToString();
                    dms.modifyDate = dr["FileLastDate"].ToString();
                    dms.fileCreateDate = dr["FileCreateDate"].ToString();
                    dms.fileReadCount = int.Parse(dr["FileReadCount"].ToString());
                    dms.fileLastDate = dr["FileLastDate"].ToString();
                    dms.fileCreateBy = dr["fileCreateBy"].ToString();
                    dms.remark = dr["Remark"].ToString();
                    dms.folderID = int.Parse(dr["FolderID"].ToString());
                    dms.filemd5 = dr["FileMD5"].ToString();
                    dms.islock = int.Parse(dr["isLock"].ToString());
                    dms.fileVer = int.Parse(dr["FileVer"].ToString());
                    dms.isdelete = int.Parse(dr["IsDelete"].ToString());
                }
            }
            catch { }

            return dms;

        }
        /// <summary>
        /// 取文件信息的指定字段
        /// </summary>
        /// <param name="fileID"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public string getFileInfo(int fileID, string fieldName)
        {
            string result = null;
            try
            {
                // fieldName goes into the select list as raw text and is also the column name read
                // back, so it must be one plain column name. For example, fileID 5 and FileVer
                // give select FileVer from tblfile where Id=5, and that value is returned as text.
                // Any other expression leaves no column of that name, which throws and yields
                // null.
                string strSql = "select " + fieldName + " from tblfile where Id=" + fileID;

                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    // A null column value becomes an empty string, unlike the null returned when
                    // the row is missing.
                    result = dr[fieldName].ToString();

                }
            }
            catch { }

            return result;

        }
        /// <summary>
        /// 创建文件信息
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="filesize"></param>
        /// <param name="filetype"></param>
        /// <returns></returns>
        public bool dms_filecreate(int folderID, string fileName, double filesize, string filetype, string FileCreateBy, string FileMD5, string FilePath)
        {
            bool result = false;
            try
            {
                // FileTile gets the same text as FileName. FileCreateDate and FileLastDate both
                // get the current time, FileReadCount gets 0, Remark is empty and IsLock is 0.
                // FileVer and IsDelete are not written here.
                string strSql = "insert into tblfile (FileName,FileTile,FileSize,FileType,FileCreateDate,FileReadCount,FileLastDate,FileCreateBy,Remark,FolderID,FileMD5,IsLock,FilePath)";
                // filesize is written without quotes, as a number.
                strSql = strSql + "Values('" + EscapeSql(fileName) + "','" + EscapeSql(fileName) + "'," + filesize + ",'" + EscapeSql(filetype) + "','" + DateTime.Now.ToString() + "',0,'" + DateTime.Now.ToString() + "','" + EscapeSql(FileCreateBy) + "','',"
                    + folderID + ",'" + EscapeSql(FileMD5) + "',0,'"+EscapeSql(FilePath)+"')";


                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = true;
            }
            catch
            {

            }

            // Returns true when the insert runs, and false on any exception.
            return result;
        }
        /// <summary>
        /// 更新文件的版本信息
        /// </summary>
        /// <param name="fileID">文件ID</param>
        /// <param name="fileVer">待更新的版本号（在原始版本上加1）</param>
        /// <param name="fileName">版本文件名</param>
        /// <param name="filesize">版本文件大小</param>
        /// <returns></returns>
        public bool dms_fileUpdate(int fileID, int fileVer, string fileName, double filesize, string oldFileCreateBy, string FileCreateBy, string FileVerDate, string filemd5, string FilePath)
        {
            bool result = false;
            try
            {
                // Versioning writes two statements in order. The outgoing version goes to
                // tblfilehistory first, then tblfile takes the new number, creator, date, MD5 and
                // path. With fileVer 3, the history row gets FileVer 3 and tblfile becomes 4. If
                // the update throws, the history row stays and false is returned.
                string strSql = "insert into tblfilehistory (FileID,FileVer,FileName,FileCreateBy,FileVerDate,BackupDate) ";
                // The history row records oldFileCreateBy and the caller's FileVerDate for the old
                // version, and BackupDate is the current time.
                strSql = strSql + "Values(" + fileID + "," + fileVer + ",'" + EscapeSql(fileName) + "','" + EscapeSql(oldFileCreateBy) + "','" + EscapeSql(FileVerDate) + "','" + DateTime.Now.ToString() + "')";


                Provider.Instance(Conn,DbContext).Execute(strSql);
                fileVer = fileVer + 1;
                // FileName in tblfile is not changed here; the fileName argument only goes to the
                // history row.
                strSql = "update tblfile set fileVer=" + fileVer + ",FileCreateBy='" + EscapeSql(FileCreateBy) + "',FileLastDate='" + DateTime.Now.ToString() + "',FileMD5='"+EscapeSql(filemd5)+"',FilePath='"+EscapeSql(FilePath)+"'";
                strSql = strSql + " where id=" + fileID;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = true;
            }
            catch
            {

            }

            return result;
        }
        /// <summary>
        /// 控制文件的锁定状态
        /// </summary>
        /// <param name="fileID"></param>
        /// <param name="isLock"></param>
        /// <returns></returns>
        public bool dms_fileLock(int fileID, bool isLock)
        {
            bool result = false;
            try
            {
                string strSql = "";
                // Sets islock to 1 or 0. A locked file is refused by dms_filedelete when moving it
                // to the bin. Returns true unless the update throws, even when no row has fileID.
                if (isLock)
                {
                    strSql = "update tblfile set islock=1 where Id=" + fileID;
                    Provider.Instance(Conn,DbContext).Execute(strSql);

                }
                else
                {
                    strSql = "update tblfile set islock=0 where Id=" + fileID;
                    Provider.Instance(Conn,DbContext).Execute(strSql);
                }
                result = true;
            }
            catch
            {

            }

            return result;
        }

        /// <summary>
        /// 文件重命名
        /// </summary>
        /// <param name="fileID"></param>
        /// <param name="newFileName"></param>
        /// <returns></returns>
        public bool dms_fileRename(int fileID, string newFileName)
        {
            bool result = false;
            try
            {
                // Only FileName changes. FilePath and FileTile keep their values.
                string strSql = "update tblfile set fileName='" + EscapeSql(newFileName) + "' where Id=" + fileID;
                Provider.Instance(Conn,DbContext).Execute(strSql);



                result = true;
            }
            catch
            {

            }

            return result;
        }

        /// <summary>
        /// 文件删除，　删除操作类型：1放入回收站　2回收　3 直接删除
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public int dms_filedelete(int fileID, int deletetype)
        {
            int result = 0;
            try
            {
                string strSql = "";

                // deletetype 1 sets isdelete=1 unless the file is locked, in which case it returns
                // -1. 2 sets isdelete back to 0, and 3 removes the row with no lock check. Link
                // rows in tblfiletozstx and tblfileLinkfile are not touched. Any other deletetype
                // does nothing and still returns 1, and an exception returns 0.
                switch (deletetype)
                {
                    case 1:
                        strSql = "select id from tblfile where  ID=" + fileID + " and islock=1";
                        DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                        if (ds == null || ds.Tables[0].Rows.Count <= 0)
                        {
                            strSql = "update tblfile set isdelete=1 where Id=" + fileID;
                            Provider.Instance(Conn,DbContext).Execute(strSql);
                        }
                        else
                        {
                            return -1;//文件此时处于锁定状态不能删除
                        }
                        break;
                    case 2:
                        strSql = "update tblfile set isdelete=0 where Id=" + fileID;
                        Provider.Instance(Conn,DbContext).Execute(strSql);
                        break;

                    case 3:
                        strSql = "delete from  tblfile  where Id=" + fileID;
                        Provider.Instance(Conn,DbContext).Execute(strSql);
                        break;

                }
                result = 1;//删除成功
            }
            catch
            {

            }

            return result;
        }
        /// <summary>
        /// 修改文件备注信息
        /// </summary>
        /// <param name="fileid"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public int dms_fileremark(int fileid, string remark)
        {
            int result = -1;
            try
            {
                // Replaces Remark. Returns 1 on success and -1 on an exception, including when no
                // row has fileid.
                string strSql = "update tblfile set Remark='" + EscapeSql(remark) + "' where Id=" + fileid;
                Provider.Instance(Conn,DbContext).Execute(strSql);

                result = 1;
            }
            catch
            {

            }
            return result;
        }
        #endregion



        #region 文件关系分析
        /// <summary>
        /// 文件关系表清空
        /// </summary>
        /// <returns></returns>
        public bool dms_fileTranClear()
        {
            bool result = false;
            try
            {
                // Empties the whole FILE_Tran table, which dms_fileTranInsert fills one row at a
                // time, so a new batch starts from no rows. Returns true unless the delete throws.
                string strSql = "delete from  FILE_Tran";

                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = true;

            }
            catch
            {

            }
            return result;
        }
        public int dms_fileTranInsert(DMS_FileList filelist, string LeftText, string RightText,string FileMD5)
        {
            int result = -1;
            try
            {
                string strSql = "insert into FILE_Tran (FileName,FilePath,FileFullName,FileType,FileSize,FileCreateDate,FileModifyDate,FileAccessDate,leftText,rightText,FileMD5)";
                // fileSize is written without quotes, so filelist.fileSize must hold plain numeric
                // text here, not the 2.00KB form the readers produce. The dates come from
                // createDate, modifyDate and accessDate, which the tblfile readers in this class
                // never fill.
                strSql=strSql +"Values('"+EscapeSql(filelist.fileName)+"','"+EscapeSql(filelist.filePath)+"','"+EscapeSql(filelist.fullFileName)+"','"+EscapeSql(filelist.fileType)+"',"+filelist.fileSize+",'"+EscapeSql(filelist.createDate)+"','"+EscapeSql(filelist.modifyDate)+"','"+EscapeSql(filelist.accessDate)+"','"+EscapeSql(LeftText)+"','"+EscapeSql(RightText)+"','"+EscapeSql(FileMD5)+"')";

                Provider.Instance(Conn,DbContext).Execute(strSql);
                // Returns 1 after the insert, and -1 on any exception.
                result = 1;
            }
            catch (Exception)
            { }

            return result;
        }
        /// <summary>
        /// 相似性等于1
        /// </summary>
        /// <returns></returns>
        public List<DMS_FileList> dms_fileTranAlikeQuery()
        {
            List<DMS_FileList> dmslist = new List<DMS_FileList>();
            try
            {
                // Rows from vwFile_TranAlike carry FilefullName, FilemodifyDate, FileaccessDate,
                // GroupID and GroupName. The objects get no read count, lock or version data.
                string strSql = "select * from  vwFile_TranAlike";

                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FileList dms = new DMS_FileList();

                        dms.id = int.Parse(dr["id"].ToString());
                        dms.fileName = dr["FileName"].ToString();
                        dms.filePath = dr["FilePath"].ToString();
                        // fullFileName comes from FilefullName here, and fileLastDate from
                        // FileaccessDate, not from the tblfile columns.
                        dms.fullFileName = dr["FilefullName"].ToString();
                        if (int.Parse(dr["filesize"].ToString())<1048576 )
                        {
                            dms.fileSize =(Convert.ToDouble(dr["filesize"])/1024).ToString("0.00")+"KB";
                        }
                        else
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024 / 1024).ToString("0.00")+"MB";
                        }
                        
                        dms.fileType = dr["FileType"].ToString();
                        dms.modifyDate = dr["FilemodifyDate"].ToString();
                        dms.fileCreateDate = dr["FileCreateDate"].ToString();
                        dms.fileLastDate = dr["FileaccessDate"].ToString();
                        dms.filemd5 = dr["FileMD5"].ToString();
                        // int.Parse needs GroupID on every row. A null ends the loop and returns
                        // the rows mapped so far.
                        dms.GroupID = int.Parse(dr["GroupID"].ToString());
                        dms.GroupName = dr["GroupName"].ToString();
                        dmslist.Add(dms);

                    }
                }
            }
            catch { }

            return dmslist;
        }

        /// <summary>
        /// 得到相似度在0.4到1之间
        /// </summary>
        /// <returns></returns>
        public List<DMS_FileList> dms_fileTranlikeQuery()
        {
            List<DMS_FileList> dmslist = new List<DMS_FileList>();
            try
            {
                // Reads vwFile_Tranlike with the same mapping as dms_fileTranAlikeQuery, including
                // GroupID and GroupName.
                string strSql = "SELECT * from vwFile_Tranlike";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FileList dms = new DMS_FileList();

                        dms.id = int.Parse(dr["id"].ToString());
                        dms.fileName = dr["FileName"].ToString();
                        dms.filePath = dr["FilePath"].ToString();
                        dms.fullFileName = dr["FilefullName"].ToString();
                        if (int.Parse(dr["filesize"].ToString()) < 1048576)
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024).ToString("0.00") + "KB";

                        }
                        else
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024 / 1024).ToString("0.00") + "MB";

                        }

                        dms.fileType = dr["FileType"].ToString();
                        dms.modifyDate = dr["FilemodifyDate"].ToString();
                        dms.fileCreateDate = dr["FileCreateDate"].ToString();
                        dms.fileLastDate = dr["FileaccessDate"].ToString();
                        dms.filemd5 = dr["FileMD5"].ToString();
                        dms.GroupID = int.Parse(dr["GroupID"].ToString());
                        dms.GroupName = dr["GroupName"].ToString();
                        dmslist.Add(dms);

                    }
                }
            }
            catch { }

            return dmslist;
        }

        /// <summary>
        /// 返回相似度小于0.4的
        /// </summary>
        /// <returns></returns>
        public List<DMS_FileList> dms_fileTrannotlikeQuery()
        {
            List<DMS_FileList> dmslist = new List<DMS_FileList>();
            try
            {
                // Reads vwFile_tranNotLike with the same mapping, except that GroupID and
                // GroupName are not read, so they keep their defaults.
                string strSql = "SELECT * from vwFile_tranNotLike";
                

                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FileList dms = new DMS_FileList();

                        dms.id = int.Parse(dr["id"].ToString());
                        dms.fileName = dr["FileName"].ToString();
                        dms.filePath = dr["FilePath"].ToString();
                        dms.fullFileName = dr["FilefullName"].ToString();
                        if (int.Parse(dr["filesize"].ToString()) < 1048576)
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024).ToString("0.00") + "KB";

                        }
                        else
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024 / 1024).ToString("0.00")+"MB";

                        }

                        dms.fileType = dr["FileType"].ToString();
                        dms.modifyDate = dr["FilemodifyDate"].ToString();
                        dms.fileCreateDate = dr["FileCreateDate"].ToString();
                        dms.fileLastDate = dr["FileaccessDate"].ToString();
                        dms.filemd5 = dr["FileMD5"].ToString();
                        dmslist.Add(dms);

                    }
                }
            }
            catch
            { }

            return dmslist;
        }

        #endregion
        /// <summary>
        /// 文件搜索管理
        /// </summary>
        /// <param name="findtext"></param>
        /// <param name="FindType"></param>
        /// <returns></returns>
        public List<DMS_FileList> dms_fileFind(string findtext, int FindType)
        {
            List<DMS_FileList> flist = new List<DMS_FileList>();
            string strSql = "";
            try
            {
                // FindType picks the filter, always among non-deleted files ordered by folder then
                // id. 1 filters by FileType, where the text allType means every type. 2 matches
                // FileName containing findtext. 3 and 4 use findtext itself as a condition, and
                // any other value returns all files.
                switch (FindType)
                {
                    case 1:
                        if (findtext == "allType")
                        {
                            strSql = "select * from tblfile where  isdelete=0  order by folderid,id";
                        }
                        else
                        {
                            strSql = "select * from tblfile where  isdelete=0 and FileType='" + EscapeSql(findtext) + "' order by folderid,id";
                        }
                        break;
                    case 2:
                        strSql = "select * from tblfile where isdelete=0 and  FileName like '%" + EscapeSql(findtext) + "%' order by folderid,id";
                        break;
                    case 3:
                        // For types 3 and 4, findtext must be a complete condition. For example,
                        // FileVer>1 gives select * from tblfile where isdelete=0 and FileVer>1
                        // order by folderid,id.
                        strSql = "select * from tblfile where isdelete=0 and  " + findtext + " order by folderid,id";
                        break;
                    case 4:
                        strSql = "select * from tblfile where isdelete=0 and  " + findtext + " order by folderid,id";
                        break;
                    default:
                         strSql = "select * from tblfile where  isdelete=0  order by folderid,id";
                        break;



                }
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FileList dms = new DMS_FileList();

                        // Uses the same mapping and size rule as getFolderFile, with filemd5
                        // added. A parse failure returns the matches mapped so far.
                        dms.id = int.Parse(dr["id"].ToString());
                        dms.fileName = dr["FileName"].ToString();
                        dms.filePath = dr["FilePath"].ToString();
                        dms.fullFileName = dr["FileName"].ToString();
                        if (int.Parse(dr["filesize"].ToString()) < 1048576)
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024).ToString("0.00") + "KB";

                        }
                        else
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024 / 1024).ToString("0.00") + "MB";

                        }
                        dms.fileType = dr["FileType"].ToString();
                        dms.modifyDate = dr["FileLastDate"].ToString();
                        dms.fileCreateDate = dr["FileCreateDate"].ToString();
                        dms.fileReadCount = int.Parse(dr["FileReadCount"].ToString());
                        dms.fileLastDate = dr["FileLastDate"].ToString();
                        dms.fileCreateBy = dr["fileCreateBy"].ToString();
                        dms.remark = dr["Remark"].ToString();
                        dms.folderID = int.Parse(dr["FolderID"].ToString());
                        dms.filemd5 = dr["FileMD5"].ToString();
                        dms.islock = int.Parse(dr["isLock"].ToString());
                        dms.fileVer = int.Parse(dr["FileVer"].ToString());
                        dms.isdelete = int.Parse(dr["IsDelete"].ToString());
                        flist.Add(dms);

                    }
                }
            }
            catch
            {
            }
            return flist;
        }



        /// <summary>
        /// 文件关系链接删除
        /// </summary>
        /// <param name="fileID1"></param>
        /// <param name="fileID2"></param>
        /// <returns></returns>
        public int dms_fileLinkfiledel(int fileID1,int fileID2)
        {
            int result = -1;
            try
            {
                // A link may be stored in either direction, so both orders of the pair are
                // deleted. Returns 1 even when no row matched, and -1 on an exception.
                string strSql = "delete from tblfileLinkfile where (FileID1=" + fileID1 + " and FileID2=" + fileID2 + ") or (FileID1=" + fileID2 + " and FileID2=" + fileID1 + ")";
            
                Provider.Instance(Conn, DbContext).Execute(strSql);

                result = 1;

            }
            catch { }

            return result;
        }

        /// <summary>
        /// 文件关系查询
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>

        public List<DMS_FileList> dms_fileLinkfileQuery(int fileID)
        {
            List<DMS_FileList> flist = new List<DMS_FileList>();
            try
            {
                StringBuilder myStringBuilder = new StringBuilder();
                // Returns the files linked to fileID in either direction, newest id first.
                myStringBuilder.Append(" select distinct b.* from ( ");
                // The union all column takes the first select's name, fileID1, so the join on
                // a.fileID1 also covers the fileID2 values from the second branch. For fileID 5,
                // link rows (12,5) and (5,9) yield files 12 and 9.
                myStringBuilder.Append(" select distinct fileID1 from tblfileLinkfile where fileID2=" + fileID);
                myStringBuilder.Append(" union all  ");
                myStringBuilder.Append(" select distinct fileID2 from tblfileLinkfile where fileID1=" + fileID);
                // b.id<>fileID drops a file linked to itself, and distinct b.* collapses a partner
                // linked in both directions into one row.
                myStringBuilder.Append(" ) as a inner join tblfile b on a.fileID1=b.id  where b.id<>" + fileID + " order by b.id desc");


                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(myStringBuilder.ToString());

                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FileList dms = new DMS_FileList();
                        dms.id = int.Parse(dr["id"].ToString());
                        dms.folderID = int.Parse(dr["folderID"].ToString());
                        dms.fileName = dr["FileName"].ToString();
                        dms.filePath = dr["FilePath"].ToString();
                        // fullFileName and modifyDate are set empty here, while folderID is
                        // filled.
                        dms.fullFileName = "";
                        if (int.Parse(dr["filesize"].ToString()) < 1048576)
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024).ToString("0.00") + "KB";

                        }
                        else
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024 / 1024).ToString("0.00") + "MB";

                        }
                        dms.fileType = dr["FileType"].ToString();
                        dms.modifyDate = "";
                        dms.fileCreateDate = dr["FileCreateDate"].ToString();
                        dms.fileLastDate = dr["FileLastDate"].ToString();
                        dms.filemd5 = dr["FileMD5"].ToString();
                       

                        flist.Add(dms);
                    }
                }
            }
            catch
            {
            }


            return flist;


        }

        /// <summary>
        /// 文件关系添加
        /// </summary>
        /// <param name="fileID1"></param>
        /// <param name="fileID2"></param>
        /// <returns></returns>
        public int dms_fileLinkfileAdd(int fileID1, int fileID2)
        {
            int result = -1;
            try
            {
                // Inserts one directed row with no duplicate check, so calling with (a,b) and then
                // (b,a) makes two rows. The query and delete above treat both orders the same.
                // Returns 1 or -1.
                string strSql = "insert into tblfileLinkfile (FileID1,FileID2) ";
                strSql = strSql + "Values(" + fileID1 + "," + fileID2 + ")";
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;//增加成功
            }
            catch { }

            return result;
        }






        #region NoteBook //笔记本管理
    

        public IList SelectNoteBook()
        {
            IList flist = new ArrayList();
            try
            {
                // Returns every notebook ordered by ID, mapped into DMS_FolderTree as id, name and
                // Remark. CreateDate is selected but not read.
                string strSql = "select id,NoteBookName,Remark,CreateDate from tblNoteBook  order by ID";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FolderTree folder = new DMS_FolderTree();
                        folder.Id = (int)dr[0];
                        folder.FolderName = dr[1].ToString();
                        folder.Remark = dr[2].ToString();
                        flist.Add(folder);
                    }
                }
            }
            catch { }
            return flist;
        }
        public int dms_AddNoteBook(string NoteBookName, string remarks)
        {
            int result = -1;
            try
            {
                // Notebook names are unique across the table. Returns -2 when the name is taken
                // and the new id on success. Returns -1 on an exception or when the id cannot be
                // read back.
                string strSql = "select id from tblNoteBook where NoteBookName='" + EscapeSql(NoteBookName) + "'";
                DataSet ds = Provider.Instance(Conn, DbContext).DataSet(strSql);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    return -2;
                }

                strSql = "Insert into tblNoteBook(NoteBookName,Remark,CreateDate) values('" + EscapeSql(NoteBookName) + "','" + EscapeSql(remarks) + "','" + DateTime.Now.ToString() + "')";
                Provider.Instance(Conn, DbContext).Execute(strSql);

                strSql = "select id from  tblNoteBook where NoteBookName='" + EscapeSql(NoteBookName) + "'";
                object _ob = Provider.Instance(Conn, DbContext).ExecuteScalar(strSql);
                if (_ob != null)
                {
                    result = (int)_ob;
                }
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 修改笔记本名称
        /// </summary>
        /// <param name="NoteBookID"></param>
        /// <param name="NoteBookName"></param>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public int dms_RenameNoteBook(int NoteBookID, string NoteBookName, string remarks, int changetype)
        {
            int result = -1;
            try
            {
                string strSql ="";
                DataSet ds =null;

                // changetype 1 renames after checking that no other notebook has the name, and
                // returns -2 if one does. Any other value updates only Remark. Returns 1 or -1.
                if (changetype == 1)
                {
                    strSql = "select id from tblNoteBook where id<>" + NoteBookID + " and NoteBookName='" + EscapeSql(NoteBookName) + "'";
                    ds = Provider.Instance(Conn, DbContext).DataSet(strSql);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        return -2;

                    }
                    strSql = "update  tblNoteBook set NoteBookName='" + EscapeSql(NoteBookName) + "' where id=" + NoteBookID;

                }
                else
                {

                    strSql = "update  tblNoteBook set Remark='" + EscapeSql(remarks) + "' where id=" + NoteBookID;
                }
                Provider.Instance(Conn, DbContext).Execute(strSql);
                result = 1;
            }
            catch
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// 删除笔记本
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int dms_delNoteBook(int ID)
        {
            int result = -1;
            try
            {
                // A notebook that still has notes in tblNoteBookList is refused with -2. Otherwise
                // it is deleted and 1 returned, or -1 on an exception.
                string strSql = "select id from tblNoteBookList where parentID=" + ID;
                DataSet ds = Provider.Instance(Conn, DbContext).DataSet(strSql);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {

                    return -2;
                }



                strSql = "delete from   tblNoteBook  where id=" + ID;
                Provider.Instance(Conn, DbContext).Execute(strSql);
                result = 1;

            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 笔记本列表
        /// </summary>
        /// <param name="NoteBookID"></param>
        /// <returns></returns>
        public  List<DMS_NoteList> SelectNote(int NoteBookID)
        {
            List<DMS_NoteList> dmslist = new List<DMS_NoteList>();
            try
            {
                string strSql = "";
                // NoteBookID 0 returns all notes, ordered by notebook and then id. The inner join
                // leaves out notes whose parentid has no notebook.
                if (NoteBookID != 0)
                {

                    strSql = "select b.NoteBookName,a.* from tblNoteBookList a inner join tblNoteBook b on a.parentid=b.ID where b.ID=" + NoteBookID + " order by a.id";
                }
                else
                {
                    strSql = "select b.NoteBookName,a.* from tblNoteBookList a inner join tblNoteBook b on a.parentid=b.ID order by b.ID,a.id";
                }
                DataSet ds = Provider.Instance(Conn, DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_NoteList dms = new DMS_NoteList();
                        // int.Parse needs id and parentID as whole numbers. A failure returns the
                        // notes mapped so far.
                        dms.id = int.Parse(dr["id"].ToString());
                        dms.notebookname = dr["notebookname"].ToString();
                        dms.parentID = int.Parse(dr["parentID"].ToString());
                        dms.notetitle = dr["notetitle"].ToString();
                        dms.notetext = dr["notetext"].ToString();
                        dms.createdate = dr["createdate"].ToString();
                        dms.modifydate = dr["modifydate"].ToString();
                        dms.attachmentname = dr["attachmentname"].ToString();
                        dmslist.Add(dms);

                    }
                }
            }
            catch { }

            return dmslist;
        }

        /// <summary>
        /// 笔记列表
        /// </summary>
        /// <param name="NoteBookID"></param>
        /// <returns></returns>
        public DataTable SelectNoteTable( int NoteBookID)
        {
            // Reads the QNoteBookList query. The result is never null: an empty DataTable stands
            // for no rows or an error.
            DataTable result =new DataTable();

            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select id,parentID,NoteBookName,Notetitle,NoteText,Createdate,ModifyDate,attachmentname from [QNoteBookList] ");

            if (NoteBookID!=0)
            {
                // The ORDER BY is only added together with the filter, so for NoteBookID 0 the row
                // order is left to the database.
                strSql.Append("  where parentID=" + NoteBookID + " order by NoteBookName,id");
            }
            try
            {
                DataTable dt = Provider.Instance(Conn, DbContext).DataTable(strSql.ToString()); 
                if (dt != null)
                {
                    result = dt;
                }
            }
            catch { }
           

            return result;
        }

        /// <summary>
        /// 添加笔记
        /// </summary>
        /// <param name="notelist"></param>
        /// <returns></returns>
        public int dms_AddNote(DMS_NoteList notelist)
        {
            int result = -1;
            try
            {
                // Returns -2 when notelist.parentID names no notebook, 1 after the insert, and -1
                // on an exception. CreateDate and ModifyDate both get the current time.
                string strSql = "select id from tblNoteBook where id=" + notelist.parentID;
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds == null || ds.Tables[0].Rows.Count <=0)
                {
                    return -2;
                }
                strSql = "Insert into tblNoteBookList(ParentID,NoteTitle,NoteText,CreateDate,ModifyDate,attachmentname) values(";
                strSql += notelist.parentID;
                strSql = strSql + ",'" + EscapeSql(notelist.notetitle) + "'";
                strSql = strSql + ",'" + EscapeSql(notelist.notetext) + "'";
                strSql = strSql + ",'" + DateTime.Now.ToString() + "'";
                strSql = strSql + ",'" + DateTime.Now.ToString() + "'";
                strSql = strSql + ",'" + EscapeSql(notelist.attachmentname) + "')";
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;
            }
            catch
            {
                result = -1;
            }

            return result;
        }
        /// <summary>
        /// 修改笔记
        /// </summary>
        /// <param name="notelist"></param>
        /// <returns></returns>
        public int dms_EditNoteBookList(DMS_NoteList notelist)
        {
            int result = -1;
            try
            {
                // parentID is only checked for existence, and -2 is returned if it is missing. The
                // update keeps the note's own ParentID and targets notelist.id. A missing id
                // changes no row but still returns 1.
                string strSql = "select id from tblNoteBook where id=" + notelist.parentID;
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds == null || ds.Tables[0].Rows.Count <= 0)
                {
                    return -2;
                }
                // Title, text, attachment name and ModifyDate are replaced, and CreateDate is left
                // alone.
                strSql = "update  tblNoteBookList set ";

                strSql = strSql + " NoteTitle='" + EscapeSql(notelist.notetitle) + "'";
                strSql = strSql + ", NoteText='" + EscapeSql(notelist.notetext) + "'";
                strSql = strSql + ", ModifyDate='" + DateTime.Now.ToString() + "'";
                strSql = strSql + ", attachmentname='" + EscapeSql(notelist.attachmentname) + "' ";
                strSql = strSql + " where ID=" + notelist.id;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;
            }
            catch
            {
                result = -1;
            }

            return result;
        }
        /// <summary>
        ///  删除笔记
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int dms_delNote(int ID)
        {
            int result = -1;
            try
            {
                // Rows in tblfileLinkNote and tblPlanLinkNote are removed before the note, so no
                // link rows are left pointing at it. If a later step throws, the deletes already
                // done stay and -1 is returned.
                string strSql = "delete from tblfileLinkNote where NoteID=" + ID;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                strSql = "delete from tblPlanLinkNote where NoteID=" + ID;
                Provider.Instance(Conn,DbContext).Execute(strSql);

                strSql = "delete from   tblNoteBookList  where id=" + ID;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;

            }
            catch
            {
                result = -1;
            }

            return result;
        }
        #endregion
        #region NoteLink //笔记内容链接文件管理
 
        public int dms_filelinkNote(int fileid, string filename, int noteID, int linktype, int operType)
        {
            int result = -1;
            try
            {
                string strSql = "";
                DataSet ds;
                // operType 1 adds a file–note link only when none exists for the pair, and any
                // other value deletes it. Returns 1 whether or not a row changed, and -1 on an
                // exception.
                if (operType == 1)
                {
                    // The values go as extra arguments, one per ? placeholder in order: here
                    // fileid, then noteID.
                    strSql = "select FileID from tblfileLinkNote where FileID=? and NoteID=?";
                    ds = Provider.Instance(Conn, DbContext).DataSet(strSql, fileid, noteID);
                    if (ds == null || ds.Tables[0].Rows.Count <= 0)
                    {
                        // The four placeholders take fileid, filename, noteID and linktype in that
                        // order.
                        strSql = "insert into tblfileLinkNote (FileID,FileName,NoteID,LinkType) values(?,?,?,?)";
                        Provider.Instance(Conn, DbContext).Execute(strSql, fileid, filename, noteID, linktype);
                    }
                }
                else
                {
                    strSql = "delete from tblfileLinkNote where FileID=? and NoteID=?";
                    Provider.Instance(Conn, DbContext).Execute(strSql, fileid, noteID);
                }
                result = 1;
            }
            catch { }

            return result;
        }

        #endregion



        #region Plan //计划管理与执行
        /// <summary>
        ///取最顶级计划
        /// </summary>
        /// <returns></returns>
        public IList SelectPlan()
        {
            IList flist = new ArrayList();
            try
            {
                // Returns every plan ordered by ID, mapped into DMS_FolderTree like the notebooks.
                // CreateDate is selected but not read.
                string strSql = "select id,PlanName,Remark,CreateDate from tblPlan  order by ID";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FolderTree folder = new DMS_FolderTree();
                        folder.Id = (int)dr[0];
                        folder.FolderName = dr[1].ToString();
                        folder.Remark = dr[2].ToString();
                        flist.Add(folder);
                    }
                }
            }
            catch { }
            return flist;
        }
        public int dms_AddPlan(string PlanName, string remarks)
        {
            int result = -1;
            try
            {
                // Plan names are unique. Returns -2 when the name is taken and the new id on
                // success. Returns -1 on an exception or when the id cannot be read back.
                string strSql = "select id from tblPlan where PlanName='" + EscapeSql(PlanName) + "'";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    return -2;
                }

                strSql = "Insert into tblPlan(PlanName,Remark,CreateDate) values('" + EscapeSql(PlanName) + "','" + EscapeSql(remarks) + "','" + DateTime.Now.ToString() + "')";
                Provider.Instance(Conn,DbContext).Execute(strSql);

                strSql = "select id from  tblPlan where PlanName='" + EscapeSql(PlanName) + "'";
                object _ob = Provider.Instance(Conn,DbContext).ExecuteScalar(strSql);
                if (_ob != null)
                {
                    result = (int)_ob;
                }
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 重命名计划
        /// </summary>
        /// <param name="PlanName"></param>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public int dms_RenamePlan(int PlanID, string PlanName, string remarks, int changetype)
        {
            int result = -1;
            try
            {
                string strSql;
                DataSet ds;
                // changetype 1 renames after a uniqueness check that skips PlanID itself, and
                // returns -2 on a clash. Any other value updates only Remark. Returns 1 or -1.
                if (changetype == 1)
                {
                    strSql = "select id from tblPlan where id<>" + PlanID + " and PlanName='" + EscapeSql(PlanName) + "'";
                    ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {

                        return -2;
                    }
                    strSql = "update  tblPlan set PlanName='" + EscapeSql(PlanName) + "' where id=" + PlanID;
                }
                else
                {

                    strSql = "update  tblPlan set Remark='" + EscapeSql(remarks) + "' where id=" + PlanID;
                }
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;
            }
            catch
            {
                result = -1;
            }
            return result;
        }
        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int dms_delPlan(int ID)
        {
            int result = -1;
            try
            {
                // A plan that still has items in tblPlanList is refused with -2. Otherwise it is
                // deleted and 1 returned, or -1 on an exception.
                string strSql = "select id from tblPlanList where parentID=" + ID;
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {

                    return -2;
                }
                strSql = "delete from   tblPlan  where id=" + ID;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;

            }
            catch
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// 计划列表
        /// </summary>
        /// <param name="PlanID"></param>
        /// <returns></returns>
        public List<DMS_PlanList> SelectPlanList(int PlanID)
        {
            List<DMS_PlanList> dmslist = new List<DMS_PlanList>();
            try
            {
                string strSql = "";
                // PlanID 0 lists the items of all plans, ordered by plan and then id. The inner
                // join leaves out items with no matching plan.
                if (PlanID != 0)
                {

                    strSql = "select b.PlanName,a.* from tblPlanList a inner join tblPlan b on a.parentid=b.ID where b.ID=" + PlanID + " order by a.id";
                }
                else
                {
                    strSql = "select b.planname,a.* from tblPlanList a inner join tblPlan b on a.parentid=b.ID order by b.ID,a.id";
                }
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_PlanList dms = new DMS_PlanList();
                        dms.id = int.Parse(dr["id"].ToString());
                        dms.planname = dr["planname"].ToString();
                        dms.parentID = int.Parse(dr["parentID"].ToString());
                        dms.plantitle = dr["plantitle"].ToString();
                        dms.plantext = dr["plantext"].ToString();
                        dms.createdate = dr["createdate"].ToString();
                        dms.modifydate = dr["modifydate"].ToString();
                        // tasklimit, the levels, execfreq and planstatus go through int.Parse, so
                        // a null in any of them ends the loop with the items mapped so far. The
                        // date columns are read as text and come back empty when null.
                        dms.tasklimit = int.Parse(dr["tasklimit"].ToString());
                        dms.taskstartdate = dr["taskstartdate"].ToString();
                        dms.taskenddate = dr["taskenddate"].ToString();
                        dms.warnbefortime = dr["warnbefortime"].ToString();
                        dms.majorlevel  = int.Parse(dr["majorlevel"].ToString());
                        dms.urgentlevel  = int.Parse(dr["urgentlevel"].ToString());
                        dms.execfreq  = int.Parse(dr["execfreq"].ToString());
                        dms.execday = dr["execday"].ToString();
                        dms.planstatus  = int.Parse(dr["planstatus"].ToString());
                        dms.attachmentname = dr["attachmentname"].ToString();
                        dmslist.Add(dms);

                    }
                }
            }
            catch { }

            return dmslist;
        }

        /// <summary>
        /// 计划列表
        /// </summary>
        /// <param name="PlanID"></param>
        /// <returns></returns>
        public DataTable SelectPlanListTable(int PlanID)
        {
            DataTable result = new DataTable();

            StringBuilder strSql = new StringBuilder();
            // Reads the QPlanList query with its ...Name columns. Returns an empty table, never
            // null, on no rows or an error, and sorts only when PlanID is not 0.
            strSql.Append(" select id,parentID,PlanName,PlanTitle,PlanText,Createdate,ModifyDate,TaskLimit,tasklimitname,TaskStartDate,TaskEndDate,WarnBeforTime,MajorLevel,MajorLevelName,UrgentLevel,UrgentLevelName,ExecFreq,ExecFreqName,ExecDay,PlanStatus,PlanStatusName,attachmentname from [QPlanList] ");

            if (PlanID != 0)
            {
                strSql.Append("  where parentID=" + PlanID + " order by parentID,id");
            }
            try
            {
                DataTable dt = Provider.Instance(Conn, DbContext).DataTable(strSql.ToString());
                if (dt != null)
                {
                    result = dt;
                }
            }
            catch { }


            return result;
        }



        /// <summary>
        /// 待处理计划列表
        /// </summary>
        /// <returns></returns>
        public DataTable SelectWaitPlanListTable()
        {
            DataTable result = new DataTable();

            StringBuilder strSql = new StringBuilder();

            strSql.Append("select id,parentID,PlanName,PlanTitle,PlanText,Createdate,ModifyDate,TaskLimit,tasklimitname,TaskStartDate,TaskEndDate,WarnBeforTime,MajorLevel,MajorLevelName,UrgentLevel,UrgentLevelName,ExecFreq,ExecFreqName,ExecDay,PlanStatus,PlanStatusName,attachmentname from [QPlanList] ");
            // AND binds tighter than OR. This reads as PlanStatus 0 and either TaskLimit 1, or
            // TaskLimit 2 with a start date already past.
            strSql.Append("  where PlanStatus=0 and (TaskLimit=1 or TaskLimit=2 and (TaskStartDate<NOW())) ");

            // Access Weekday counts Sunday as 1, so weekday(now())-1 is 0 on Sunday and 6 on
            // Saturday. ExecFreq 1 matches every day, 3 matches only Monday to Friday, 5 only
            // Friday, and 7 only from the 24th of the month on.
            strSql.Append(" AND (ExecFreq=1 OR (ExecFreq=3 and weekday(now())-1<>6  and weekday(now())-1<>0) or(ExecFreq=5 and weekday(now())-1=5) or (ExecFreq=7 and day(now())>=24) )");

            // Rows are sorted ascending by UrgentLevel, then MajorLevel, then id.
            strSql.Append(" ORDER BY UrgentLevel,MajorLevel,id ");
            try
            {
                DataTable dt = Provider.Instance(Conn, DbContext).DataTable(strSql.ToString());
                if (dt != null)
                {
                    result = dt;
                }
            }
            catch { }


            return result;
        }
        /// <summary>
        /// 计划列表
        /// </summary>
        /// <returns></returns>
        public DataTable SelectValidatePlanList()
        {
            DataTable result = new DataTable();

            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select id,parentID,PlanName,PlanTitle,PlanText,MajorLevel,MajorLevelName,UrgentLevel,UrgentLevelName,ExecFreq,ExecFreqName,ExecDay,PlanStatus,PlanStatusName,attachmentname from [QPlanList] ");

                // Keeps items where the current time lies between TaskStartDate and TaskEndDate
                // and WarnBeforTime has passed. A null in any of these three columns keeps the row
                // out.
                strSql.Append("  where (now() between TaskStartDate and TaskEndDate) and (WarnBeforTime<now()) order by parentID,id");
            
            try
            {
                DataTable dt = Provider.Instance(Conn, DbContext).DataTable(strSql.ToString());
                if (dt != null)
                {
                    result = dt;
                }
            }
            catch { }


            return result;
        }
        
        /// <summary>
        /// 添加计划
        /// </summary>
        /// <param name="Planlist"></param>
        /// <returns></returns>
        public int dms_AddPlanlist(DMS_PlanList Planlist)
        {
            int result = -1;
            try
            {
                // Returns -2 when Planlist.parentID names no plan, 1 after the insert, and -1 on
                // an exception.
                string strSql = "select id from tblPlan where id=" + Planlist.parentID;
                DataSet ds = Provider.Instance(Conn, DbContext).DataSet(strSql);
                if (ds == null || ds.Tables[0].Rows.Count <= 0)
                {
                    return -2;
                }
                strSql = "Insert into tblPlanlist(ParentID,PlanTitle,PlanText,CreateDate,ModifyDate,tasklimit,taskstartdate,taskenddate,warnbefortime,majorlevel,urgentlevel,execfreq,execday,planstatus,attachmentname) values(";
                strSql += Planlist.parentID;
                strSql = strSql + ",'" + EscapeSql(Planlist.plantitle) + "'";
                strSql = strSql + ",'" + EscapeSql(Planlist.plantext) + "'";
                strSql = strSql + ",'" + DateTime.Now.ToString() + "'";
                strSql = strSql + ",'" + DateTime.Now.ToString() + "'";
                // tasklimit, the levels, execfreq and planstatus are written unquoted as numbers.
                strSql = strSql + "," + Planlist.tasklimit;
                // A blank or whitespace-only date string is stored as SQL null, and any other text
                // as a quoted literal. A null string makes Trim throw, and the method returns -1.
                strSql = strSql + "," + (Planlist.taskstartdate.Trim() == "" ? "null" : "'" + EscapeSql(Planlist.taskstartdate) + "'");
                strSql = strSql + "," + (Planlist.taskenddate.Trim() == "" ? "null" : "'" + EscapeSql(Planlist.taskenddate) + "'");
                strSql = strSql + "," + (Planlist.warnbefortime.Trim() == "" ? "null" : "'" + EscapeSql(Planlist.warnbefortime) + "'");
                strSql = strSql + "," + Planlist.majorlevel;
                strSql = strSql + "," + Planlist.urgentlevel;
                strSql = strSql + "," + Planlist.execfreq;
                strSql = strSql + ",'" + EscapeSql(Planlist.execday) + "'";
                strSql = strSql + "," + Planlist.planstatus;
                strSql = strSql + ",'" + EscapeSql(Planlist.attachmentname) + "')";
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;
            }
            catch (Exception)
            {
                result = -1;
            }

            return result;
        }
        /// <summary>
        /// 修改计划
        /// </summary>
        /// <param name="Planlist"></param>
        /// <returns></returns>
        public int dms_EditPlanlist(DMS_PlanList Planlist)
        {
            int result = -1;
            try
            {
                // Uses the same parent check and return codes as dms_AddPlanlist. The item's
                // ParentID is not changed, and a missing Planlist.id updates nothing yet returns
                // 1.
                string strSql = "select id from tblPlan where id=" + Planlist.parentID;
                DataSet ds = Provider.Instance(Conn, DbContext).DataSet(strSql);
                if (ds == null || ds.Tables[0].Rows.Count <= 0)
                {
                    return -2;
                }
                strSql = "update  tblPlanlist set ";

                strSql = strSql + "plantitle='" + EscapeSql(Planlist.plantitle) + "'";
                strSql = strSql + ",plantext='" + EscapeSql(Planlist.plantext) + "'";
                strSql = strSql + ",ModifyDate='" + DateTime.Now.ToString() + "'";
                strSql = strSql + ",tasklimit=" + Planlist.tasklimit;
                // Blank dates clear the column to null, following the same rule as the insert.
                if (Planlist.taskstartdate.Trim() == "")
                {
                    strSql += ",taskstartdate=null";
                }
                else
                {
                    strSql = strSql + ",taskstartdate='" + EscapeSql(Planlist.taskstartdate) + "'";
                }
                if (Planlist.taskenddate.Trim() == "")
                {
                    strSql += ",taskenddate=null";
                }
                else
                {
                    strSql = strSql + ",taskenddate='" + EscapeSql(Planlist.taskenddate) + "'";
                }
                if (Planlist.warnbefortime.Trim() == "")
                {
                    strSql += ",warnbefortime=null";
                }
                else
                {
                    strSql = strSql + ",warnbefortime='" + EscapeSql(Planlist.warnbefortime) + "'";
                }
                strSql = strSql + ",majorlevel=" + Planlist.majorlevel;
                strSql = strSql + ",urgentlevel=" + Planlist.urgentlevel;
                strSql = strSql + ",execfreq=" + Planlist.execfreq;
                strSql = strSql + ",execday='" + EscapeSql(Planlist.execday) + "'";
                strSql = strSql + ",planstatus=" + Planlist.planstatus;
                strSql = strSql + ",attachmentname='" + EscapeSql(Planlist.attachmentname) + "'";
                strSql = strSql + " where ID=" + Planlist.id;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;
            }
            catch
            {
                result = -1;
            }

            return result;
        }
        /// <summary>
        ///  删除计划
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int dms_delPlanList(int ID)
        {
            int result = -1;
            try
            {
                // Removes the item's file links and note links before the item itself. A failure
                // midway keeps the deletes already done and returns -1.
                string strSql = "delete from tblfileLinkPlan where PlanID=" + ID;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                strSql = "delete from tblPlanLinkNote where PlanID=" + ID;
                Provider.Instance(Conn,DbContext).Execute(strSql);

                strSql = "delete from   tblPlanList  where id=" + ID;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;

            }
            catch
            {
                result = -1;
            }

            return result;
        }
        #endregion


        public int dms_Message(string sqlstr)
        {
            int result = -1;
            try
            {
                // Runs the statement text exactly as given. Returns 1 when Execute does not throw
                // and -1 otherwise, the same test as ExecSql but with an int result.
                Provider.Instance(Conn,DbContext).Execute(sqlstr);
                result = 1;
            }
            catch
            {
                result = -1;
            }
            return result;
        }

    }
}
