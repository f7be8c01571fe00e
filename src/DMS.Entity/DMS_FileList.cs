/*
 * A flat record of one file as the DAL returns it, also used for temporary and scanned files.
 * fileSize is text, read back formatted like 2.00KB, though raw byte text such as 2048 goes in
 * through dms_fileTranInsert.
 */
namespace DMS.Entity
{
    /// <summary>
    /// 文件信息
    /// </summary>
    public class DMS_FileList
    {
        public int id { get; set; }
        public string fileName { get; set; }
        public string filePath { get; set; }
        public string fullFileName { get; set; }
        public string fileSize { get; set; }
        public string fileType { get; set; }
        public string modifyDate { get; set; }
        public string fileCreateDate { get; set; }
        public int fileReadCount { get; set; }
        public string fileLastDate { get; set; }
        public string fileCreateBy { get; set; }
        public string remark { get; set; }
        public int folderID { get; set; }
        public string filemd5 { get; set; }
        public int islock { get; set; }
        public int fileVer { get; set; }
        public int isdelete { get; set; }
        /// <summary>
        /// Filled by the likeness queries: the id of a group's first file and the shared MD5 or
        /// text.
        /// </summary>
        public int GroupID { get; set; }
        public string GroupName { get; set; }
        public string createDate { get; set; }
        public string accessDate { get; set; }
    }
}
