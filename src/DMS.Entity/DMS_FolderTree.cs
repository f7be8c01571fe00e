/*
 * One node of the folder, knowledge-system, notebook or plan lists: its id, name and remark.
 */
namespace DMS.Entity
{
    /// <summary>
    /// 目录树节点（文件夹、知识体系、笔记本、计划）
    /// </summary>
    public class DMS_FolderTree
    {
        public int Id { get; set; }
        public string FolderName { get; set; }
        public string Remark { get; set; }
    }
}
