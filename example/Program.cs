/*
 * Opens a database file (the first argument or a default name), builds its tables from DMS.sql
 * when the file is new, then adds and lists a folder with one file record and an inbox mail. Both
 * DAL objects share the one connection, which is closed at the end; the exit code is 1 when a
 * schema statement fails and 0 otherwise.
 */
using System;
using System.Data;
using System.IO;
using DMS.AccessDAL;
using DMS.Entity;
using DMS.IDAL;
using Jet;

namespace Example
{
    /// <summary>
    /// 示例：调用程序打开数据库，存入并列出文件与邮件
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : "dms-example.db";
            // Checked before the connection is first used, since opening a SQLite connection
            // creates a missing file.
            bool isNew = !File.Exists(file);
            IDbConnection conn = new JetConnection("Data Source=" + file);
            IDmsDAL dms = new DmsDAL(conn);
            IMailDAL mail = new MailDAL(conn);

            if (isNew)
            {
                string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DMS.sql"));
                // Statements are cut at each ';', so none may hold a ';' inside; the empty piece
                // after the last one is skipped below.
                foreach (string sql in schema.Split(';'))
                {
                    if (sql.Trim() != "" && !dms.ExecSql(sql))
                    {
                        Console.WriteLine("schema failed: " + sql.Trim());
                        return 1;
                    }
                }
            }

            int folderID = dms.dms_AddFolder(0, "Documents", "example folder");
            // -2 means a folder of that name already exists, as on a second run; the id is then
            // looked up among the top-level folders, and the last match wins.
            if (folderID == -2)
            {
                foreach (DMS_FolderTree folder in dms.SelectFolder())
                {
                    if (folder.FolderName == "Documents")
                    {
                        folderID = folder.Id;
                    }
                }
            }
            dms.dms_filecreate(folderID, "report.doc", 2048, "doc", "example", "0cc175b9c0f1b6a831c399e269772661", "/docs");
            Console.WriteLine("Files in folder " + folderID + ":");
            foreach (DMS_FileList f in dms.getFolderFile(folderID, 0))
            {
                Console.WriteLine("  " + f.id + " " + f.fileName + " " + f.fileSize + " v" + f.fileVer + " " + f.fileCreateDate);
            }

            mail.InsertInboxMailInfo("alice@example.com", "bob@example.com", "Hello", "First mail", "", '0', '0', '0', '0', "uid-" + DateTime.Now.Ticks, DateTime.Now.ToString());
            Console.WriteLine("Inbox:");
            foreach (DataRow row in mail.GetEmailInfoByInboxCondition(0, "", "", "", "", "").Rows)
            {
                Console.WriteLine("  " + row["ID"] + " " + row["EmailFrom"] + " " + row["EmailSubject"] + " " + row["IntoTime"]);
            }
            conn.Close();
            return 0;
        }
    }
}
