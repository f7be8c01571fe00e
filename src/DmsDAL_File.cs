/*
 * Stores and reads the folder tree (tblFolder), the knowledge tree (tblZSTX) with its file links
 * (tblfiletozstx), file lists from tblfile, and temporary files (tbltempfile). Each method builds
 * one or more SQL statements and runs them through Provider.Instance with the class's Conn and
 * DbContext. It then turns the first result table into DMS_FolderTree or DMS_FileList objects. The
 * add methods read first (duplicate check, sibling order, parent level), then insert, then read
 * back the new id, each as a separate statement. Most methods catch every exception and report it
 * as an empty list, null, false or a negative code.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;

using DMS.Entity;

using DMS.DBHelper.DataProvider;
using DMS.DBCommon;
using System.Collections;
using System.Collections.Generic;
namespace DMS.AccessDAL
{
    public partial class DmsDAL : ConnInfo, IDAL.IDmsDAL
    {
        #region 文件管理

        /// <summary>
        /// 取最顶级的文件夹
        /// </summary>
        /// <returns></returns>
        public IList SelectFolder()
        {
            IList flist = new ArrayList();
            try
            {
                // parentid=0 marks a top-level folder. The columns are read by position below, so
                // the select list must keep the order id, FolderName, Remark.
                string strSql = "select id,FolderName,Remark from tblfolder where parentid=0 order by orderNum";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                // Only the first result table is used. A null DataSet or one with no tables leaves
                // the list empty.
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FolderTree folder = new DMS_FolderTree();
                        // The (int) cast needs id to come back as a 32-bit integer. An exception
                        // here leaves the loop, and the catch returns the folders added so far.
                        folder.Id = (int)dr[0];
                        folder.FolderName = dr[1].ToString();
                        folder.Remark = dr[2].ToString();
                        flist.Add(folder);
                    }
                }
            }
            catch { }
            // With no rows or any failure the result is an empty list, never null.
            return flist;
        }

        /// <summary>
        /// 取子文件夹
        /// </summary>
        /// <param name="folderID"></param>
        /// <returns></returns>
        public List<DMS_FolderTree> SelectChildFolder(int folderID)
        {
            List<DMS_FolderTree> flist = new List<DMS_FolderTree>();
            try
            {
                // Uses the same positional mapping as SelectFolder, but for the direct children of
                // folderID. Passing 0 gives the top-level folders as a typed List.
                string strSql = "select id,FolderName,Remark from tblfolder where parentid=" + folderID + " order by orderNum";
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

        /// <summary>
        /// 添加文件夹
        /// </summary>
        /// <param name="parentid"></param>
        /// <param name="folderName"></param>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public int dms_AddFolder(int parentid, string folderName, string remarks)
        {
            // Returns the new folder's id, or -2 when a sibling under parentid already has that
            // name. It returns -1 on any exception or when the id cannot be read back.
            int result = -1;
            try
            {
                string strSql = "select id from tblFolder where parentid=" + parentid + " and folderName='" + EscapeSql(folderName) + "'";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                // ds.Tables[0] is read without checking the table count, so a result with no
                // tables throws and ends in -1.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    //文件夹已经存在不能操作
                    return -2;
                }
                int order = 0;
                // Leveln defaults to 1, so a folder added under parentid 0, where no row has id 0,
                // becomes level 1. Under a parent with Leveln 2 the new folder gets level 3.
                int Leveln = 1;
                //文件层级
                strSql = "select id,Leveln from tblFolder where id=" + parentid;
                ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    Leveln = int.Parse(ds.Tables[0].Rows[0]["Leveln"].ToString()) + 1;
                }

                strSql = "select id from tblFolder where parentid=" + parentid;
                ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                // With existing siblings whose orderNum values are 1, 2 and 5, the new folder gets
                // 6. With no siblings it gets 1. If siblings exist but Num comes back empty, order
                // stays 0.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    strSql = "select max(orderNum)+1 as Num from tblFolder where parentid=" + parentid;
                    ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                    if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["Num"] != null && ds.Tables[0].Rows[0]["Num"].ToString() != "")
                    {
                        // The (int) cast needs Num as a 32-bit integer. Any other type throws, and
                        // the method returns -1 before anything is inserted.
                        order = (int)ds.Tables[0].Rows[0]["Num"];
                    }
                }
                else
                {
                    order = 1;
                }

                // DateTime.Now.ToString() writes createdate in the current culture's date format.
                strSql = "Insert into tblFolder(parentid,foldername,ordernum,remark,createdate,Leveln) values(" + parentid + ",'" + EscapeSql(folderName) + "'," + order + ",'" + EscapeSql(remarks) + "','" + DateTime.Now.ToString() + "'," + Leveln + ")";
                Provider.Instance(Conn,DbContext).Execute(strSql);

                // The new id is found by parent and name, which the duplicate check above made
                // unique. When nothing is found, _ob is null and the result stays -1.
                strSql = "select id from  tblFolder where parentid=" + parentid + " and foldername='" + EscapeSql(folderName) + "'";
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
        /// 修改文件夹名称
        /// </summary>
        /// <param name="id"></param>
        /// <param name="folderName"></param>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public bool dms_RenameFolder(int id, string folderName, string remarks, int changetype)
        {
            // Returns false when another folder under the same parent already has folderName, or
            // on any exception. Otherwise it returns true after one update.
            bool result = false;
            try
            {
                // The sibling-name check runs for both change types, so a remark-only change still
                // needs a folderName that no sibling uses. An id with no row matches nothing here,
                // the update below changes no row, and true is still returned.
                string strSql = "select id from tblFolder where parentid in (select parentid from tblFolder where id=" + id + ") and id<>" + id + " and folderName='" + EscapeSql(folderName) + "'";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {

                    return false;
                }
                // changetype 0 renames the folder, and any other value updates only remark. Both
                // stamp Modifydate with the current time.
                if (changetype == 0)
                {
                    strSql = "update tblFolder set folderName='" + EscapeSql(folderName) + "',Modifydate='" + DateTime.Now.ToString() + "' where id=" + id;
                }
                else
                {
                    strSql = "update tblFolder set remark='" + EscapeSql(remarks) + "',Modifydate='" + DateTime.Now.ToString() + "' where id=" + id;
                }
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int dms_delFolder(int id, bool delfolder)
        {
            // Returns 1 when both deletes run and -2 when either throws. If only the file delete
            // throws, the folder row is already gone.
            int result = 0;
            try
            {
                string strSql;
                try
                {


                    // Removes only the folder's own row and the tblFile rows whose folderid equals
                    // id. Folders below it keep their parentid, and their files stay as they are.
                    strSql = "delete from  tblFolder  where id=" + id;
                    Provider.Instance(Conn,DbContext).Execute(strSql);
                    result = 1;

                    strSql = "delete from tblFile where folderid=" + id;
                    Provider.Instance(Conn,DbContext).Execute(strSql);
                }
                catch
                {
                    result = -2;
                }

            }
            catch
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 取得目录信息
        /// </summary>
        /// <param name="folderID"></param>
        /// <returns></returns>
        public DataSet getFolderInfo(int folderID)
        {
            // There is no try block, so a failed query throws to the caller. The DataSet holds the
            // one row for folderID, or no row if that folder does not exist.
            string strSql = "Select id,parentid,foldername,ordernum,remark,createdate,modifydate,Leveln from tblFolder where id=" + folderID;
            return Provider.Instance(Conn,DbContext).DataSet(strSql);

        }


        /// <summary>
        /// 取得文件夹文件
        /// </summary>
        /// <param name="folderID"></param>
        /// <returns></returns>
        public List<DMS_FileList> getFolderFile(int folderID, int fileType)
        {

            List<DMS_FileList> dmslist = new List<DMS_FileList>();
            string strSql = "";
            try
            {
                // fileType picks the filter. 0 gives files with isdelete=0, 1 gives those that are
                // also locked, and 2 gives only files marked deleted. 88 gives exactly the given
                // folderID, and any other value gives all files. For every case except 88,
                // folderID 0 means all folders.
                switch (fileType)
                {
                    case 0:
                        if (folderID == 0)
                        {
                            strSql = "select * from tblfile where  isdelete=0 order by id";
                        }
                        else
                        {
                            strSql = "select * from tblfile where  isdelete=0 and folderID=" + folderID + " order by id";
                        }

                        break;
                    case 1:
                        if (folderID == 0)
                        {
                            strSql = "select * from tblfile where isdelete=0 and islock=1  order by id";
                        }
                        else
                        {
                            strSql = "select * from tblfile where isdelete=0 and islock=1 and folderID=" + folderID + " order by id";
                        }
                        break;

                    case 2:
                        if (folderID == 0)
                        {
                            strSql = "select * from tblfile where isdelete=1 order by id";
                        }
                        else
                        {
                            strSql = "select * from tblfile where isdelete=1 and folderID=" + folderID + " order by id";
                        }
                        break;
                    case 88:
                        if (folderID == 0)
                        {
                            // For 88 with folderID 0 the query keeps the folderID filter, so only
                            // files whose FolderID is 0 come back.
                            strSql = "select * from tblfile where  folderID=" + folderID + "   order by id";
                        }
                        else
                        {
                            strSql = "select * from tblfile where  folderID=" + folderID + " order by id";
                        }
                        break;

                    default:
                        if (folderID == 0)
                        {
                            strSql = "select * from tblfile  order by id";
                        }
                        else
                        {
                            strSql = "select * from tblfile where  folderID=" + folderID + " order by id";
                        }
                        break;
                }

                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                // A null DataSet or one with no tables returns the empty list.
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FileList dms = new DMS_FileList();

                        // int.Parse needs id, filesize, FileReadCount, FolderID, isLock, FileVer
                        // and IsDelete to read as whole numbers. A null or fractional value throws
                        // and ends the loop, and the files mapped so far are returned.
                        dms.id = int.Parse(dr["id"].ToString());
                        dms.fileName = dr["FileName"].ToString();
                        dms.filePath = dr["FilePath"].ToString();
                        // fullFileName gets the bare FileName, not a path joined with FilePath.
                        dms.fullFileName = dr["FileName"].ToString();
                        // Sizes under 1048576 bytes are shown in KB, and larger ones in MB, with
                        // two decimals in the current culture. For example, 2048 gives 2.00KB and
                        // 3145728 gives 3.00MB.
                        if (int.Parse(dr["filesize"].ToString()) < 1048576)
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024).ToString("0.00") + "KB";
                        }
                        else
                        {
                            dms.fileSize = (Convert.ToDouble(dr["filesize"]) / 1024 / 1024).ToString("0.00") + "MB";
                        }

                        dms.fileType = dr["FileType"].ToString();
                        // modifyDate and fileLastDate both come from FileLastDate.
                        dms.modifyDate = dr["FileLastDate"].ToString();
                        dms.fileCreateDate = dr["FileCreateDate"].ToString();
                        dms.fileReadCount = int.Parse(dr["FileReadCount"].ToString());
                        dms.fileLastDate = dr["FileLastDate"].ToString();
                        dms.fileCreateBy = dr["fileCreateBy"].ToString();
                        dms.remark = dr["Remark"].ToString();
                        dms.folderID = int.Parse(dr["FolderID"].ToString());
                        dms.islock = int.Parse(dr["isLock"].ToString());
                        dms.fileVer = int.Parse(dr["FileVer"].ToString());
                        dms.isdelete = int.Parse(dr["IsDelete"].ToString());
                        dmslist.Add(dms);

                    }
                }
            }
            catch { }

            return dmslist;
        }

        /// <summary>
        /// 取能文件夹中特定文件的文件信息
        /// </summary>
        /// <param name="folderID"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        public DMS_FileList getFolderFile(int folderID, string filename)
        {
            // Returns the first file in folderID whose filename matches, or null when none matches
            // or anything throws. It maps the same fields as the list overload.
            DMS_FileList dms = null;
            try
            {
                string strSql = "select * from tblfile where folderID=" + folderID + " and filename='" + EscapeSql(filename) + "'";

                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    dms = new DMS_FileList();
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
                    dms.islock = int.Parse(dr["isLock"].ToString());
                    dms.fileVer = int.Parse(dr["FileVer"].ToString());
                    dms.isdelete = int.Parse(dr["IsDelete"].ToString());
                }
            }
            catch { }

            return dms;


        }

        /// <summary>
        /// 移动文件夹到指定的目录下
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public bool dms_FolderMove(int id, int parentID)
        {
            // Only parentid changes, and Leveln and orderNum keep their old values. Returns true
            // unless the update throws, even when no row has that id.
            bool result = false;
            try
            {
                string strSql = "update tblfolder set parentid=" + parentID + " where id=" + id;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = true;
            }
            catch { }

            return result;
        }
        #endregion

        #region 知识体系
        /// <summary>
        ///取最顶级的知识体系
        /// </summary>
        /// <returns></returns>
        public IList SelectZSTX()
        {
            IList flist = new ArrayList();
            try
            {
                // The knowledge tree uses parentid 0 for its roots, like the folder tree. Only id
                // and ZSName are read, so Remark is left unset on each DMS_FolderTree.
                string strSql = "select id,ZSName from tblZSTX where parentid=0 order by orderNum";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FolderTree folder = new DMS_FolderTree();
                        folder.Id = (int)dr[0];
                        folder.FolderName = dr[1].ToString();
                        flist.Add(folder);
                    }
                }
            }
            catch { }
            return flist;
        }
        /// <summary>
        /// 取子知识体系
        /// </summary>
        /// <param name="ZSTXID"></param>
        /// <returns></returns>
        public List<DMS_FolderTree> SelectChildZSTX(int ZSTXID)
        {
            List<DMS_FolderTree> flist = new List<DMS_FolderTree>();
            try
            {
                // Returns the children of ZSTXID in orderNum order, with the same positional
                // mapping as SelectZSTX.
                string strSql = "select id,ZSName from tblZSTX where parentid=" + ZSTXID + " order by orderNum";
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];
                        DMS_FolderTree folder = new DMS_FolderTree();
                        folder.Id = (int)dr[0];
                        folder.FolderName = dr[1].ToString();
                        flist.Add(folder);
                    }
                }
            }
            catch { }
            return flist;
        }
        /// <summary>
        /// 添加知识体系
        /// </summary>
        /// <param name="parentid"></param>
        /// <param name="zstxName"></param>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public int dms_AddZSTX(int parentid, string zstxName, string remarks)
        {
            // Unlike dms_AddFolder, there is no duplicate-name check and no level. Order follows
            // the same rule: the largest sibling orderNum plus 1, or 1 for the first child.
            // isSystem is written as 0.
            int result = -1;
            try
            {
                int order = 0;

                string strSql = "select id from tblzstx where parentid=" + parentid;
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    strSql = "select max(orderNum)+1 as Num from tblzstx where parentid=" + parentid;
                    ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                    if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["Num"] != null && ds.Tables[0].Rows[0]["Num"].ToString() != "")
                    {
                        order = (int)ds.Tables[0].Rows[0]["Num"];
                    }
                }
                else
                {
                    order = 1;
                }
                strSql = "Insert into tblzstx(parentid,zsName,ordernum,remark,createdate,isSystem) values(" + parentid + ",'" + EscapeSql(zstxName) + "'," + order + ",'" + EscapeSql(remarks) + "','" + DateTime.Now.ToString() + "',0)";
                Provider.Instance(Conn,DbContext).Execute(strSql);

                // Names may repeat under one parent, so max(id) picks the highest id with that
                // name, which is the new row when ids grow with each insert. The result stays -1
                // when nothing is found or anything throws.
                strSql = "select max(id) from  tblzstx where parentid=" + parentid + " and zsName='" + EscapeSql(zstxName) + "'";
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
        /// 重命名知识体系
        /// </summary>
        /// <param name="id"></param>
        /// <param name="zstxname"></param>
        /// <param name="remarks"></param>
        /// <returns></returns>
        public int dms_renameZSTX(int id, string zstxname, string remarks)
        {
            // Returns 1 after the update or insert runs, and 0 on any exception.
            int result = 0;
            try
            {
                string strSql = "select id from tblzstx where id =" + id;
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);

                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    // An existing id gets its name, remark and Modifydate replaced in one update.
                    strSql = "update tblzstx set zsName='" + EscapeSql(zstxname) + "',remark='" + EscapeSql(remarks) + "',Modifydate='" + DateTime.Now.ToString() + "' where id=" + id;
                }
                else
                {
                    // When id does not exist, a new top-level entry (parentid 0) is inserted
                    // instead. Its order is one past the largest orderNum in the whole table, not
                    // just among roots: a maximum of 9 anywhere gives 10. remarks is not stored.
                    int order = 0;
                    strSql = "select id from tblzstx ";
                    ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        strSql = "select max(orderNum)+1 as Num from tblzstx ";
                        ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                        if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["Num"] != null && ds.Tables[0].Rows[0]["Num"].ToString() != "")
                        {
                            order = (int)ds.Tables[0].Rows[0]["Num"];
                        }
                    }
                    else
                    {
                        order = 1;
                    }

                    strSql = "Insert into tblzstx(parentid,zsName,ordernum,remark,createdate,isSystem) values(0,'" + EscapeSql(zstxname) + "'," + order + ",'','" + DateTime.Now.ToString() + "',0)";

                }
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;
            }
            catch
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 移动知识体系到指定的另外一个知识体系中去
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public int dms_ZSTXMove(int id, int parentID)
        {
            // Returns -2 for entries with isSystem=1, which are never moved, and 1 after the
            // update. It returns -1 on any exception.
            int result = -1;

            try
            {
                string strSql = "select id from tblzstx where isSystem=1 and id=" + id;
                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    return -2;
                }

                strSql = "update tblzstx set parentid=" + parentID + " where id=" + id;
                Provider.Instance(Conn,DbContext).Execute(strSql);
                result = 1;
            }
            catch
            { }

            return result;   
        }
        /// <summary>
        /// 删除知识体系
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int dms_delZSTX(int id)
        {
            // The checks run in this order and the first hit decides. -1 means the entry has
            // children, -4 means it is a system entry, and -3 means a file is linked to it.
            // Otherwise the entry is deleted and 1 returned, and a query failure gives -2. So a
            // system entry with children reports -1, not -4.
            int result = 0;
            try
            {
                string strSql;
                DataSet ds;

                try
                {
                    strSql = "select id from tblzstx where parentid=" + id;
                    ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        return -1;
                    }
                    strSql = "select id from tblzstx where isSystem=1 and id=" + id;
                    ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        return -4;
                    }
                    strSql = "select id from tblfiletozstx where zstxid=" + id;
                    ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                    if (ds != null && ds.Tables[0].Rows.Count > 0)
                    {
                        return -3;
                    }
                    strSql = "delete from  tblzstx  where id=" + id;
                    Provider.Instance(Conn,DbContext).Execute(strSql);
                    result = 1;

                }
                catch
                {
                    result = -2;
                }

            }
            catch
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 取所有的知识体系文件
        /// </summary>
        /// <returns></returns>
        public List<DMS_FileList> getZSTXFile(int zstxID)
        {

            List<DMS_FileList> dmslist = new List<DMS_FileList>();
            try
            {
                string strSql = "";
                // A nonzero zstxID returns the non-deleted files linked to that entry through
                // tblfiletozstx. zstxID 0 skips the join and returns every file in tblfile,
                // including deleted ones.
                if (zstxID != 0)
                {

                    strSql = "select a.* from tblfile a inner join tblfiletozstx b on a.id=b.FileID where isdelete=0 and ZSTXID=" + zstxID + " order by a.id";
                }
                else
                {
                    strSql = "select a.* from tblfile a order by a.id";
                }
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
                        // The mapping matches getFolderFile, with filemd5 added.
                        dms.filemd5 = dr["FileMD5"].ToString();
                        dms.islock = int.Parse(dr["isLock"].ToString());
                        dms.fileVer = int.Parse(dr["FileVer"].ToString());
                        dms.isdelete = int.Parse(dr["IsDelete"].ToString());
                        dmslist.Add(dms);

                    }
                }
            }
            catch
            {
            }
            return dmslist;
        }

        public bool dms_zstxfile(int fileid, int zstxId, int operType)
        {
            bool result = false;
            try
            {
                string strSql = "";
                DataSet ds;
                // operType 1 adds the file–entry link only when it is missing, so repeated calls
                // leave one row. Any other value deletes the link. True is returned whether or not
                // a row changed, and false only on an exception.
                if (operType == 1)
                {
                    strSql = "select id from tblfiletozstx where  fileid=" + fileid + " and zstxid=" + zstxId;
                    ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                    if (ds == null || ds.Tables[0].Rows.Count <= 0)
                    {
                        strSql = "insert into tblfiletozstx (FileID,ZSTXID)";
                        strSql = strSql + "Values(" + fileid + "," + zstxId + ")";
                        Provider.Instance(Conn,DbContext).Execute(strSql);
                    }
                }
                else
                {
                    strSql = "delete from tblfiletozstx where FileID=" + fileid + " and ZSTXID=" + zstxId;
                    Provider.Instance(Conn,DbContext).Execute(strSql);

                }
                result = true;
            }
            catch
            { }

            return result;
        }
        #endregion


        #region 临时信息
        /// <summary>
        ///取临时文件
        /// </summary>
        /// <param name="Isall"></param>
        /// <returns></returns>
        public List<DMS_FileList> getTempFile(int Isall)
        {

            List<DMS_FileList> dmslist = new List<DMS_FileList>();
            string strSql = "";
            try
            {
                // Isall 0 keeps entries whose VaildDate is today or later. Any other value returns
                // all entries. Both are ordered newest id first.
                if (Isall == 0)
                {
                    string today = DateTime.Now.ToString("yyyy-MM-dd");
                    // #...# is the Access date literal, and the yyyy-MM-dd format keeps the date
                    // text the same in every culture.
                    strSql = "select  * from tbltempfile where VaildDate>=#" + today + "# order by id desc";
                }
                else
                {
                    strSql = "select  * from tbltempfile order by id desc";
                }

                DataSet ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                if (ds != null && ds.Tables.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow dr = ds.Tables[0].Rows[i];

                        // fileName holds a full path on disk. Entries whose file no longer exists
                        // are skipped, so the list can be shorter than the table.
                        if (System.IO.File.Exists(dr["fileName"].ToString()))
                        {
                            DMS_FileList dms = new DMS_FileList();
                            System.IO.FileInfo fil = new System.IO.FileInfo(dr["fileName"].ToString());
                            dms.id = int.Parse(dr["id"].ToString());
                            dms.fileName = fil.Name;
                            // filePath is the full path with the trailing backslash and name
                            // removed, so C:\tmp\a.txt gives C:\tmp.
                            dms.filePath = fil.FullName.Replace("\\" + fil.Name, "");
                            dms.fullFileName = fil.FullName;
                            // With integer division, Length/1024 < 1024 is the same test as Length
                            // < 1048576, which matches the KB/MB split used for tblfile sizes.
                            if (fil.Length / 1024 < 1024)
                            {
                                dms.fileSize = (Convert.ToDouble(fil.Length) / 1024).ToString("0.00") + "KB";
                            }
                            else
                            {
                                dms.fileSize = (Convert.ToDouble(fil.Length) / 1024 / 1024).ToString("0.00") + "MB";
                            }
                            dms.fileType = fil.Extension.Replace(".", "");
                            // modifyDate carries VaildDate here. Read count, last date and creator
                            // are set to 0 or empty.
                            dms.modifyDate = dr["VaildDate"].ToString();
                            dms.fileCreateDate = dr["CreateDate"].ToString();
                            dms.fileReadCount = 0;
                            dms.fileLastDate = "";
                            dms.fileCreateBy = "";

                            dmslist.Add(dms);
                        }
                    }
                }
            }
            catch { }

            return dmslist;
        }

        /// <summary>
        /// 临时文件操作
        /// </summary>
        /// <param name="filename"></param>
        ///操作类型：1添加 2修改日期 3删除
        /// <returns></returns>
        public int tempFileTran(string filename, int trantype, string VaildDate)
        {
            // Result codes are 1 when done and -2 for a duplicate filename on add or an unknown ID
            // on update and delete. -1 covers any exception and any trantype other than 1, 2 or 3.
            int result = -1;
            try
            {
                string strSql = "";

                DataSet ds = null;
                switch (trantype)
                {
                    case 1:
                        // For trantype 1, filename is a path, and an entry already holding that
                        // path is refused.
                        strSql = "select * from tbltempfile where filename='" + EscapeSql(filename) + "'";
                        ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            result = -2;//文件已经存在
                        }
                        else
                        {
                            // CreateDate is stamped with the current time, and VaildDate is stored
                            // exactly as the caller's text.
                            strSql = "insert into [tbltempfile] ([filename],[CreateDate],[VaildDate]) values('" + EscapeSql(filename) + "','" + DateTime.Now.ToString() + "','" + EscapeSql(VaildDate) + "')";
                            Provider.Instance(Conn,DbContext).Execute(strSql);
                            result = 1;
                        }
                        break;
                    case 2:
                        // For trantypes 2 and 3, the filename argument carries the numeric record
                        // ID. int.Parse throws on anything else, which ends in -1.
                        strSql = "select ID from [tbltempfile] where ID=" + int.Parse(filename);
                        ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                        if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                        {
                            result = -2;//没有查询到相应的记录
                        }
                        else
                        {
                            // Only VaildDate is replaced. The path and CreateDate keep their
                            // values.
                            strSql = "Update [tbltempfile] set [VaildDate]='" + EscapeSql(VaildDate) + "' where id=" + int.Parse(filename);
                            Provider.Instance(Conn,DbContext).Execute(strSql);
                            result = 1;
                        }
                        break;
                    case 3:
                        strSql = "select ID from [tbltempfile] where ID=" + int.Parse(filename);
                        ds = Provider.Instance(Conn,DbContext).DataSet(strSql);
                        if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                        {
                            result = -2;//没有查询到相应的记录
                        }
                        else
                        {
                            // The existence check above lets a missing ID report -2 instead of 1.
                            strSql = "delete from  [tbltempfile] where [ID]=" + int.Parse(filename);
                            Provider.Instance(Conn,DbContext).Execute(strSql);
                            result = 1;
                        }
                        break;



                }
            }
            catch
            {
            }
            return result;
        }
        #endregion
    }
}
