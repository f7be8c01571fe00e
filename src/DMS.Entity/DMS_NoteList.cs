/*
 * One note; parentID is its notebook's id, and notebookname carries that notebook's name when
 * read.
 */
namespace DMS.Entity
{
    /// <summary>
    /// 笔记
    /// </summary>
    public class DMS_NoteList
    {
        public int id { get; set; }
        public string notebookname { get; set; }
        public int parentID { get; set; }
        public string notetitle { get; set; }
        public string notetext { get; set; }
        public string createdate { get; set; }
        public string modifydate { get; set; }
        public string attachmentname { get; set; }
    }
}
