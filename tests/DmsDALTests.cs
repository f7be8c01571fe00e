/*
 * xUnit tests of DmsDAL over a fresh database per test, grouped by area: users, file types, the
 * folder tree and its file lists, the knowledge-system tree, temporary files, file records with
 * versions and the recycle bin, search, scanned-file likeness, links between files and to notes,
 * notebooks and notes, plans and plan items, and due plans. Helpers write users straight into
 * DMS_USER with an MD5 password, add files and read back their ids by name, and reduce results to
 * name arrays so lists are compared in order. The return codes asserted here are what callers of
 * each DAL method rely on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DMS.Entity;
using Xunit;

namespace DMS.AccessDAL.Tests
{
    public class DmsDALTests : DalTest
    {
        /// <summary>
        /// IDmsDAL has no call that adds a user, so the row is written directly and the numeric key
        /// is read back by logging in.
        /// </summary>
        private int AddUser(string uid, string name, string pwd)
        {
            // login is expected to accept this form: the MD5 of the UTF-8 password in upper-case
            // hex with the dashes removed, so BitConverter's AB-CD becomes ABCD.
            string md5 = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(pwd))).Replace("-", "");
            Sql("insert into DMS_USER (UID,PWD,UserName) values(?,?,?)", uid, md5, name);
            return Dms.login(uid, pwd).UID;
        }

        private int AddFile(int folderID, string name, double size = 2048, string type = "doc")
        {
            // Every file gets creator tom and MD5 text md5- plus its name. The id comes back
            // through the per-folder lookup by name, so file names stay unique within a folder in
            // these tests.
            Assert.True(Dms.dms_filecreate(folderID, name, size, type, "tom", "md5-" + name, "/docs"));
            return Dms.getFolderFile(folderID, name).id;
        }

        private static string[] Names(IEnumerable<DMS_FileList> files)
        {
            return files.Select(f => f.fileName).ToArray();
        }

        /// <summary>
        /// SelectFolder, SelectZSTX, SelectNoteBook and SelectPlan return a plain IList of
        /// DMS_FolderTree, hence the cast.
        /// </summary>
        private static string[] Names(System.Collections.IEnumerable folders)
        {
            return folders.Cast<DMS_FolderTree>().Select(f => f.FolderName).ToArray();
        }

        [Fact]
        public void LoginGivesTheUserForTheRightPasswordOnly()
        {
            AddUser("tom", "Tom Lee", "secret");
            DMS_User user = Dms.login("tom", "secret");
            Assert.Equal("Tom Lee", user.UserName);
            Assert.Equal("tom", user.UserID);
            // Only the stored password logs in; a wrong password or an unknown user gives null.
            Assert.Null(Dms.login("tom", "wrong"));
            Assert.Null(Dms.login("tom", "master-password-placeholder"));
            Assert.Null(Dms.login("ann", "secret"));
        }

        [Fact]
        public void PasswordChangeChecksTheOldPasswordAndTheUser()
        {
            int uid = AddUser("tom", "Tom", "secret");
            // -3 is expected for a wrong old password and -2 for a uid with no user; only the
            // third call changes the password.
            Assert.Equal(-3, Dms.PasswordChange(uid, "wrong", "new"));
            Assert.Equal(-2, Dms.PasswordChange(uid + 1, "secret", "new"));
            Assert.Equal(1, Dms.PasswordChange(uid, "secret", "new"));
            Assert.Null(Dms.login("tom", "secret"));
            Assert.NotNull(Dms.login("tom", "new"));
        }

        [Fact]
        public void GetUserInfoListsTheUsers()
        {
            AddUser("tom", "Tom", "a");
            AddUser("ann", "Ann", "b");
            DataTable users = Dms.GetUserInfo();
            // The UID column holds the login names, listed in the order added.
            Assert.Equal(new[] { "tom", "ann" }, users.Rows.Cast<DataRow>().Select(r => r["UID"].ToString()));
        }

        [Fact]
        public void PlainSqlReportsFailure()
        {
            // ExecSql reports failure as false and dms_Message reports it as -1 rather than
            // throwing; dms_Message otherwise gives the affected row count, 1 here.
            Assert.True(Dms.ExecSql("insert into Dms_FileType (FileType) values('doc')"));
            Assert.False(Dms.ExecSql("insert into NoSuchTable values(1)"));
            Assert.Equal(1, Dms.dms_Message("delete from Dms_FileType"));
            Assert.Equal(-1, Dms.dms_Message("update NoSuchTable set a=1"));
            // With the type table emptied, GetFileType() is expected to give null, not an empty
            // DataSet.
            Assert.Null(Dms.GetFileType());
        }

        [Fact]
        public void FileTypesAreListedAndJoined()
        {
            Sql("insert into Dms_FileType (FileType,ImageIcon,Remark) values(?,?,?)", "doc", "doc.ico", "Word");
            Sql("insert into Dms_FileType (FileType,ImageIcon,Remark) values(?,?,?)", "txt", "txt.ico", "Text");
            Assert.Equal(2, Dms.GetFileType().Tables[0].Rows.Count);
            // The string overload joins the FileType values with ';'.
            Assert.Equal("doc;txt", Dms.GetFileType(""));
        }

        [Fact]
        public void FoldersAreAddedListedChangedMovedAndDeleted()
        {
            int top = Dms.dms_AddFolder(0, "Work", "work files");
            // A second top-level folder named Work is refused with -2.
            Assert.Equal(-2, Dms.dms_AddFolder(0, "Work", ""));
            int child = Dms.dms_AddFolder(top, "Reports", "monthly");
            int second = Dms.dms_AddFolder(top, "Plans", "");
            Assert.Equal(new[] { "Work" }, Names(Dms.SelectFolder()));
            Assert.Equal(new[] { "Reports", "Plans" }, Names(Dms.SelectChildFolder(top)));

            DataRow info = Dms.getFolderInfo(child).Tables[0].Rows[0];
            Assert.Equal("monthly", info["Remark"]);
            // Leveln is the depth: 1 at the top, 2 for a child and 3 for a grandchild.
            Assert.Equal(2, info["Leveln"]);
            Assert.Equal(1, Dms.getFolderInfo(top).Tables[0].Rows[0]["Leveln"]);
            Assert.Equal(3, Dms.getFolderInfo(Dms.dms_AddFolder(child, "2026", "")).Tables[0].Rows[0]["Leveln"]);

            // For folders, changetype 0 renames and is refused when a sibling (Plans) has the
            // name; after the two changetype 1 calls the folder reads Summaries with remark
            // yearly.
            Assert.False(Dms.dms_RenameFolder(child, "Plans", "", 0));
            Assert.True(Dms.dms_RenameFolder(child, "Summaries", "", 0));
            Assert.True(Dms.dms_RenameFolder(child, "x", "yearly", 1));
            Assert.True(Dms.dms_RenameFolder(child, "Summaries", "yearly", 1));
            info = Dms.getFolderInfo(child).Tables[0].Rows[0];
            Assert.Equal("Summaries", info["FolderName"]);
            Assert.Equal("yearly", info["Remark"]);

            // Parent id 0 moves the folder to the top level, where it is listed after Work.
            Assert.True(Dms.dms_FolderMove(second, 0));
            Assert.Equal(new[] { "Work", "Plans" }, Names(Dms.SelectFolder()));
            AddFile(second, "a.doc");
            // Deleting with delfolder true returns 1 and leaves no file listed under the old
            // folder id.
            Assert.Equal(1, Dms.dms_delFolder(second, true));
            Assert.Equal(new[] { "Work" }, Names(Dms.SelectFolder()));
            Assert.Empty(Dms.getFolderFile(second, 0));
        }

        [Fact]
        public void FolderFilesAreListedByKindAndFoundByName()
        {
            int folder = Dms.dms_AddFolder(0, "Work", "");
            int other = Dms.dms_AddFolder(0, "Home", "");
            int plain = AddFile(folder, "plain.doc");
            // 3 * 1048576 bytes reads back as 3.00MB; the 2048-byte default reads as 2.00KB.
            int locked = AddFile(folder, "locked.doc", 3 * 1048576);
            int deleted = AddFile(folder, "deleted.doc");
            AddFile(other, "home.doc");
            Dms.dms_fileLock(locked, true);
            Dms.dms_filedelete(deleted, 1);

            // Kind 0 lists the files that are not deleted, locked or not; folder 0 covers all
            // folders; kind 1 gives locked files, 2 deleted ones and 9 all three.
            Assert.Equal(new[] { "plain.doc", "locked.doc" }, Names(Dms.getFolderFile(folder, 0)));
            Assert.Equal(new[] { "plain.doc", "locked.doc", "home.doc" }, Names(Dms.getFolderFile(0, 0)));
            Assert.Equal(new[] { "locked.doc" }, Names(Dms.getFolderFile(folder, 1)));
            Assert.Equal(new[] { "deleted.doc" }, Names(Dms.getFolderFile(folder, 2)));
            Assert.Equal(3, Dms.getFolderFile(folder, 9).Count);

            DMS_FileList file = Dms.getFolderFile(folder, "locked.doc");
            Assert.Equal(locked, file.id);
            Assert.Equal("3.00MB", file.fileSize);
            Assert.Equal(1, file.islock);
            // The name lookup is scoped to the folder, so another folder gives null.
            Assert.Null(Dms.getFolderFile(other, "locked.doc"));
            Assert.Equal("2.00KB", Dms.getFolderFile(folder, 0)[0].fileSize);
            // Lists run in creation order, so the first file is plain.doc.
            Assert.Equal(plain, Dms.getFolderFile(folder, 0)[0].id);
        }

        [Fact]
        public void KnowledgeSystemNodesAreAddedListedChangedMovedAndDeleted()
        {
            int top = Dms.dms_AddZSTX(0, "Law", "");
            int child = Dms.dms_AddZSTX(top, "Tax", "");
            int second = Dms.dms_AddZSTX(top, "Trade", "");
            // No DAL call makes a system node, so this one is inserted with IsSystem=1 and
            // OrderNum 9.
            Sql("insert into tblZSTX (ParentID,ZSName,OrderNum,IsSystem) values(0,?,9,1)", "System");
            int system = Dms.SelectZSTX().Cast<DMS_FolderTree>().Single(z => z.FolderName == "System").Id;

            Assert.Equal(new[] { "Law", "System" }, Names(Dms.SelectZSTX()));
            Assert.Equal(new[] { "Tax", "Trade" }, Names(Dms.SelectChildZSTX(top)));
            Assert.Equal(1, Dms.dms_renameZSTX(child, "Taxes", "r"));
            Assert.Equal(new[] { "Taxes", "Trade" }, Names(Dms.SelectChildZSTX(top)));

            // Deleting gives -1 while the node has children and -4 for a system node, and -3
            // further down while a file is linked; moving a system node gives -2.
            Assert.Equal(-1, Dms.dms_delZSTX(top));
            Assert.Equal(-4, Dms.dms_delZSTX(system));
            Assert.Equal(-2, Dms.dms_ZSTXMove(system, top));
            Assert.Equal(1, Dms.dms_ZSTXMove(second, 0));
            // Trade, once moved to the top, comes before System, which was inserted with OrderNum
            // 9.
            Assert.Equal(new[] { "Law", "Trade", "System" }, Names(Dms.SelectZSTX()));

            int file = AddFile(Dms.dms_AddFolder(0, "Work", ""), "a.doc");
            Dms.dms_zstxfile(file, second, 1);
            Assert.Equal(-3, Dms.dms_delZSTX(second));
            // Taxes, with neither children nor linked files, is deleted with 1.
            Assert.Equal(1, Dms.dms_delZSTX(child));
            Assert.Empty(Dms.SelectChildZSTX(top));
        }

        [Fact]
        public void FilesAreLinkedToTheKnowledgeSystem()
        {
            int folder = Dms.dms_AddFolder(0, "Work", "");
            int a = AddFile(folder, "a.doc");
            AddFile(folder, "b.doc", 4096);
            int node = Dms.dms_AddZSTX(0, "Law", "");

            Assert.True(Dms.dms_zstxfile(a, node, 1));
            // Linking the same file to the same node twice still lists it once.
            Assert.True(Dms.dms_zstxfile(a, node, 1));
            List<DMS_FileList> files = Dms.getZSTXFile(node);
            Assert.Equal(new[] { "a.doc" }, Names(files));
            Assert.Equal("2.00KB", files[0].fileSize);
            // Node 0 lists every file, each with its size formatted, so 4096 bytes reads as
            // 4.00KB.
            Assert.Equal(new[] { "a.doc", "b.doc" }, Names(Dms.getZSTXFile(0)));
            Assert.Equal("4.00KB", Dms.getZSTXFile(0)[1].fileSize);

            // operType 0 removes the link.
            Assert.True(Dms.dms_zstxfile(a, node, 0));
            Assert.Empty(Dms.getZSTXFile(node));
        }

        [Fact]
        public void TemporaryFilesAreKeptUntilTheirDate()
        {
            // Two real files supply the paths to list; finally deletes them.
            string current = Path.GetTempFileName();
            string old = Path.GetTempFileName();
            try
            {
                // trantype 1 adds a path with its valid-until date; the same path again gives -2.
                Assert.Equal(1, Dms.tempFileTran(current, 1, DateTime.Now.AddDays(1).ToString("yyyy-MM-dd")));
                Assert.Equal(-2, Dms.tempFileTran(current, 1, "2099-01-01"));
                // An expired date is accepted, but only Isall 1 lists the file.
                Assert.Equal(1, Dms.tempFileTran(old, 1, "2000-01-01"));
                // A path with no file behind it returns 1 yet shows in neither list.
                Assert.Equal(1, Dms.tempFileTran("/no/such/file.txt", 1, "2099-01-01"));

                List<DMS_FileList> files = Dms.getTempFile(0);
                Assert.Equal(new[] { Path.GetFileName(current) }, Names(files));
                // Isall 1 lists in id order, old before current, so index 0 below is old.
                Assert.Equal(new[] { Path.GetFileName(old), Path.GetFileName(current) }, Names(Dms.getTempFile(1)));

                int oldID = Dms.getTempFile(1)[0].id;
                // trantype 2 takes the id as text and sets a new date, so old now counts as
                // current.
                Assert.Equal(1, Dms.tempFileTran(oldID.ToString(), 2, "2099-01-01"));
                Assert.Equal(2, Dms.getTempFile(0).Count);
                // trantype 3 removes the entry; repeating 3, or 2, on the removed id gives -2.
                Assert.Equal(1, Dms.tempFileTran(oldID.ToString(), 3, ""));
                Assert.Equal(-2, Dms.tempFileTran(oldID.ToString(), 3, ""));
                Assert.Equal(-2, Dms.tempFileTran(oldID.ToString(), 2, "2099-01-01"));
                Assert.Equal(new[] { files[0].id }, Dms.getTempFile(1).Select(f => f.id));
            }
            finally
            {
                File.Delete(current);
                File.Delete(old);
            }
        }

        [Fact]
        public void FileRecordsAreCreatedReadRenamedRemarkedAndLocked()
        {
            int folder = Dms.dms_AddFolder(0, "Work", "");
            Assert.True(Dms.dms_filecreate(folder, "a.doc", 2048, "doc", "tom", "abc", "/docs"));
            int id = Dms.getFolderFile(folder, 0).Single().id;

            DMS_FileList file = Dms.getFileInfo(id);
            Assert.Equal("a.doc", file.fileName);
            Assert.Equal("/docs", file.filePath);
            Assert.Equal("tom", file.fileCreateBy);
            Assert.Equal("abc", file.filemd5);
            Assert.Equal(folder, file.folderID);
            // A new record starts at version 1, unlocked and not deleted.
            Assert.Equal(1, file.fileVer);
            Assert.Equal(0, file.islock);
            Assert.Equal(0, file.isdelete);
            // The string overload returns one named column as text.
            Assert.Equal("abc", Dms.getFileInfo(id, "FileMD5"));
            // An id with no record gives null.
            Assert.Null(Dms.getFileInfo(id + 1));

            Assert.True(Dms.dms_fileRename(id, "b.doc"));
            Assert.Equal(1, Dms.dms_fileremark(id, "draft"));
            // The lock state reads back as islock 1 and then 0.
            Assert.True(Dms.dms_fileLock(id, true));
            file = Dms.getFileInfo(id);
            Assert.Equal("b.doc", file.fileName);
            Assert.Equal("draft", file.remark);
            Assert.Equal(1, file.islock);
            Assert.True(Dms.dms_fileLock(id, false));
            Assert.Equal(0, Dms.getFileInfo(id).islock);
        }

        [Fact]
        public void AnUpdateKeepsTheOldVersionAndRaisesTheVersion()
        {
            int id = AddFile(Dms.dms_AddFolder(0, "Work", ""), "a.doc");
            // fileVer is the version being replaced. The old creator tom is kept in tblFileHistory
            // as version 1 under the name passed in, while the file moves to version 2 with the
            // new creator, MD5 and path.
            Assert.True(Dms.dms_fileUpdate(id, 1, "a.doc.v1", 4096, "tom", "ann", "2026-01-02", "new", "/v2"));
            DMS_FileList file = Dms.getFileInfo(id);
            Assert.Equal(2, file.fileVer);
            Assert.Equal("ann", file.fileCreateBy);
            Assert.Equal("new", file.filemd5);
            Assert.Equal("/v2", file.filePath);
            Assert.Equal("tom", Sql("select FileCreateBy from tblFileHistory where FileID=? and FileVer=1 and FileName='a.doc.v1'", id));
        }

        [Fact]
        public void TheRecycleBinTakesRestoresAndDeletesFiles()
        {
            int folder = Dms.dms_AddFolder(0, "Work", "");
            int id = AddFile(folder, "a.doc");
            Dms.dms_fileLock(id, true);
            // A locked file cannot go to the recycle bin: the call gives -1 and isdelete stays 0.
            Assert.Equal(-1, Dms.dms_filedelete(id, 1));
            Assert.Equal(0, Dms.getFileInfo(id).isdelete);
            Dms.dms_fileLock(id, false);

            // Type 1 puts the file in the bin, where kind 2 lists it; type 2 brings it back to
            // kind 0; type 3 removes the record, so getFileInfo gives null.
            Assert.Equal(1, Dms.dms_filedelete(id, 1));
            Assert.Equal(new[] { id }, Dms.getFolderFile(folder, 2).Select(f => f.id));
            Assert.Equal(1, Dms.dms_filedelete(id, 2));
            Assert.Equal(new[] { id }, Dms.getFolderFile(folder, 0).Select(f => f.id));
            Assert.Equal(1, Dms.dms_filedelete(id, 3));
            Assert.Null(Dms.getFileInfo(id));
        }

        [Fact]
        public void FilesAreFoundByTypeNameAndCondition()
        {
            int folder = Dms.dms_AddFolder(0, "Work", "");
            AddFile(folder, "report.doc");
            AddFile(folder, "notes.txt", 100, "txt");
            // A deleted file is left out of every search below.
            Dms.dms_filedelete(AddFile(folder, "old report.doc"), 1);

            // FindType 1 matches the file type, with allType for any type; 2 matches part of the
            // name; 3 takes a SQL condition on the file columns.
            Assert.Equal(new[] { "report.doc" }, Names(Dms.dms_fileFind("doc", 1)));
            Assert.Equal(new[] { "report.doc", "notes.txt" }, Names(Dms.dms_fileFind("allType", 1)));
            Assert.Equal(new[] { "report.doc" }, Names(Dms.dms_fileFind("port", 2)));
            Assert.Equal(new[] { "notes.txt" }, Names(Dms.dms_fileFind("FileSize<1000", 3)));
            // An unusable condition with type 4 gives an empty list rather than an exception.
            Assert.Empty(Dms.dms_fileFind("no such column=1", 4));
        }

        [Fact]
        public void ScannedFilesAreGroupedByLikeness()
        {
            // Each entry is name, MD5 text, left text and right text: a1 and a2 share MD5 X, l1
            // and l2 share only the left text, r1 and r2 share only the right text, and n1 shares
            // nothing.
            string[][] scanned =
            {
                new[] { "a1", "X", "left a", "right a" },
                new[] { "a2", "X", "left b", "right b" },
                new[] { "l1", "Y", "left l", "right l1" },
                new[] { "l2", "Z", "left l", "right l2" },
                new[] { "r1", "V", "left r1", "right r" },
                new[] { "r2", "W", "left r2", "right r" },
                new[] { "n1", "U", "left n", "right n" },
            };
            foreach (string[] s in scanned)
            {
                DMS_FileList f = new DMS_FileList { fileName = s[0], filePath = "/scan", fullFileName = "/scan/" + s[0], fileType = "doc", fileSize = "2048", createDate = "2026-01-01", modifyDate = "2026-01-02", accessDate = "2026-01-03" };
                // The MD5 argument comes last, after the two texts.
                Assert.Equal(1, Dms.dms_fileTranInsert(f, s[2], s[3], s[1]));
            }

            List<DMS_FileList> alike = Dms.dms_fileTranAlikeQuery();
            Assert.Equal(new[] { "a1", "a2" }, Names(alike));
            // A group's GroupID is the id of its first file and its GroupName is the shared value,
            // which for alike files is the MD5.
            Assert.Equal(new[] { alike[0].id, alike[0].id }, alike.Select(f => f.GroupID));
            Assert.Equal("X", alike[1].GroupName);
            Assert.Equal("/scan/a2", alike[1].fullFileName);
            // The raw fileSize 2048 is read back formatted as 2.00KB.
            Assert.Equal("2.00KB", alike[1].fileSize);

            List<DMS_FileList> like = Dms.dms_fileTranlikeQuery();
            Assert.Equal(new[] { "l1", "l2", "r1", "r2" }, Names(like));
            // For like files GroupName is the shared left or right text, and the l and r groups
            // each take their first member's id.
            Assert.Equal(new[] { "left l", "left l", "right r", "right r" }, like.Select(f => f.GroupName));
            Assert.Equal(new[] { like[0].id, like[0].id, like[2].id, like[2].id }, like.Select(f => f.GroupID));

            // n1 matches no other file on MD5 or on either text.
            Assert.Equal(new[] { "n1" }, Names(Dms.dms_fileTrannotlikeQuery()));

            // Clearing empties the scan table for every query.
            Assert.True(Dms.dms_fileTranClear());
            Assert.Empty(Dms.dms_fileTranAlikeQuery());
            Assert.Empty(Dms.dms_fileTrannotlikeQuery());
        }

        [Fact]
        public void LinkedFilesAreAddedFoundFromEitherSideAndDeleted()
        {
            int folder = Dms.dms_AddFolder(0, "Work", "");
            int a = AddFile(folder, "a.doc");
            int b = AddFile(folder, "b.doc");
            int c = AddFile(folder, "c.doc");
            Assert.Equal(1, Dms.dms_fileLinkfileAdd(a, b));
            // The second link is stored with a on the right side.
            Assert.Equal(1, Dms.dms_fileLinkfileAdd(c, a));

            // Links are found from a in both directions: c.doc, then b.doc.
            Assert.Equal(new[] { "c.doc", "b.doc" }, Names(Dms.dms_fileLinkfileQuery(a)));
            Assert.Equal(new[] { "a.doc" }, Names(Dms.dms_fileLinkfileQuery(b)));
            // Deleting with the ids swapped still removes the link between a and b.
            Assert.Equal(1, Dms.dms_fileLinkfiledel(b, a));
            Assert.Equal(new[] { "c.doc" }, Names(Dms.dms_fileLinkfileQuery(a)));
            Assert.Empty(Dms.dms_fileLinkfileQuery(b));
        }

        [Fact]
        public void NotebooksAreAddedListedChangedAndDeleted()
        {
            int work = Dms.dms_AddNoteBook("Work", "w");
            // Duplicate notebook names give -2, both on adding and on renaming.
            Assert.Equal(-2, Dms.dms_AddNoteBook("Work", ""));
            int home = Dms.dms_AddNoteBook("Home", "");
            Assert.Equal(new[] { "Work", "Home" }, Names(Dms.SelectNoteBook()));

            Assert.Equal(-2, Dms.dms_RenameNoteBook(home, "Work", "", 1));
            // changetype 1 sets the name; changetype 0 sets only the remark, so the empty name is
            // not stored.
            Assert.Equal(1, Dms.dms_RenameNoteBook(home, "House", "", 1));
            Assert.Equal(1, Dms.dms_RenameNoteBook(home, "", "mine", 0));
            DMS_FolderTree book = Dms.SelectNoteBook().Cast<DMS_FolderTree>().Last();
            Assert.Equal("House", book.FolderName);
            Assert.Equal("mine", book.Remark);

            Dms.dms_AddNote(new DMS_NoteList { parentID = work, notetitle = "t", notetext = "x", attachmentname = "" });
            // A notebook holding notes is refused with -2; an empty one is deleted.
            Assert.Equal(-2, Dms.dms_delNoteBook(work));
            Assert.Equal(1, Dms.dms_delNoteBook(home));
            Assert.Equal(new[] { "Work" }, Names(Dms.SelectNoteBook()));
        }

        [Fact]
        public void NotesAreAddedListedEditedAndDeleted()
        {
            int work = Dms.dms_AddNoteBook("Work", "");
            int home = Dms.dms_AddNoteBook("Home", "");
            // A note for a notebook id that does not exist gives -2.
            Assert.Equal(-2, Dms.dms_AddNote(new DMS_NoteList { parentID = home + 1, notetitle = "t" }));
            Assert.Equal(1, Dms.dms_AddNote(new DMS_NoteList { parentID = work, notetitle = "Meeting", notetext = "at 9", attachmentname = "a.doc" }));
            Assert.Equal(1, Dms.dms_AddNote(new DMS_NoteList { parentID = work, notetitle = "Call", notetext = "", attachmentname = "" }));
            Assert.Equal(1, Dms.dms_AddNote(new DMS_NoteList { parentID = home, notetitle = "Shop", notetext = "", attachmentname = "" }));

            List<DMS_NoteList> notes = Dms.SelectNote(work);
            Assert.Equal(new[] { "Meeting", "Call" }, notes.Select(n => n.notetitle));
            Assert.Equal("Work", notes[0].notebookname);
            Assert.Equal("at 9", notes[0].notetext);
            Assert.Equal("a.doc", notes[0].attachmentname);
            // Notebook 0 selects the notes of all notebooks, in both the list form and the table
            // form.
            Assert.Equal(3, Dms.SelectNote(0).Count);
            DataTable table = Dms.SelectNoteTable(home);
            // The table form carries NoteTitle and the joined NoteBookName.
            Assert.Equal("Shop", table.Rows.Cast<DataRow>().Single()["NoteTitle"]);
            Assert.Equal("Home", table.Rows[0]["NoteBookName"]);
            Assert.Equal(3, Dms.SelectNoteTable(0).Rows.Count);

            notes[1].notetitle = "Calls";
            // dms_EditNoteBookList saves an edited note, matched by its id.
            Assert.Equal(1, Dms.dms_EditNoteBookList(notes[1]));
            Assert.Equal(1, Dms.dms_delNote(notes[0].id));
            Assert.Equal(new[] { "Calls" }, Dms.SelectNote(work).Select(n => n.notetitle));
        }

        [Fact]
        public void FilesAreLinkedToNotesOnce()
        {
            int note = Dms.dms_AddNoteBook("Work", "");
            Dms.dms_AddNote(new DMS_NoteList { parentID = note, notetitle = "t", notetext = "", attachmentname = "" });
            int noteID = Dms.SelectNote(note)[0].id;

            // No file records exist here; file ids 7 and 8 are stored as given.
            Assert.Equal(1, Dms.dms_filelinkNote(7, "a.doc", noteID, 2, 1));
            // Repeating the same link keeps one row, so two rows remain for the two files.
            Assert.Equal(1, Dms.dms_filelinkNote(7, "a.doc", noteID, 2, 1));
            Assert.Equal(1, Dms.dms_filelinkNote(8, "b.doc", noteID, 2, 1));
            Assert.Equal(2, Sql("select count(*) from tblfileLinkNote where NoteID=?", noteID));
            Assert.Equal("a.doc", Sql("select FileName from tblfileLinkNote where FileID=7 and LinkType=2"));
            // operType 0 removes the link of file 7, leaving only the link of file 8.
            Assert.Equal(1, Dms.dms_filelinkNote(7, "a.doc", noteID, 2, 0));
            Assert.Equal(8, Sql("select FileID from tblfileLinkNote"));
        }

        [Fact]
        public void PlansAreAddedListedChangedAndDeleted()
        {
            int work = Dms.dms_AddPlan("Work", "w");
            // Plans follow the notebook rules: -2 for a duplicate name, changetype 1 renames, 0
            // sets the remark, and a plan holding items is refused.
            Assert.Equal(-2, Dms.dms_AddPlan("Work", ""));
            int home = Dms.dms_AddPlan("Home", "");
            Assert.Equal(new[] { "Work", "Home" }, Names(Dms.SelectPlan()));

            Assert.Equal(-2, Dms.dms_RenamePlan(home, "Work", "", 1));
            Assert.Equal(1, Dms.dms_RenamePlan(home, "House", "", 1));
            Assert.Equal(1, Dms.dms_RenamePlan(home, "", "mine", 0));
            DMS_FolderTree plan = Dms.SelectPlan().Cast<DMS_FolderTree>().Last();
            Assert.Equal("House", plan.FolderName);
            Assert.Equal("mine", plan.Remark);

            Dms.dms_AddPlanlist(Item(work, "t", 1, 1, 0, "", "", ""));
            Assert.Equal(-2, Dms.dms_delPlan(work));
            Assert.Equal(1, Dms.dms_delPlan(home));
            Assert.Equal(new[] { "Work" }, Names(Dms.SelectPlan()));
        }

        /// <summary>
        /// Builds an item with major level 1 and urgent level 2; its dates are text, left empty
        /// when the task limit is 1.
        /// </summary>
        private static DMS_PlanList Item(int plan, string title, int taskLimit, int execFreq, int status, string start, string end, string warn)
        {
            return new DMS_PlanList { parentID = plan, plantitle = title, plantext = "", tasklimit = taskLimit, taskstartdate = start, taskenddate = end, warnbefortime = warn, majorlevel = 1, urgentlevel = 2, execfreq = execFreq, execday = "", planstatus = status, attachmentname = "" };
        }

        [Fact]
        public void PlanItemsAreAddedListedNamedEditedAndDeleted()
        {
            int work = Dms.dms_AddPlan("Work", "");
            int home = Dms.dms_AddPlan("Home", "");
            // An item for a plan id that does not exist gives -2.
            Assert.Equal(-2, Dms.dms_AddPlanlist(Item(home + 1, "t", 1, 1, 0, "", "", "")));
            Assert.Equal(1, Dms.dms_AddPlanlist(Item(work, "Report", 1, 1, 0, "", "", "")));
            Assert.Equal(1, Dms.dms_AddPlanlist(Item(work, "Review", 2, 5, 1, "2026-01-01", "2026-02-01", "2026-01-31")));
            Assert.Equal(1, Dms.dms_AddPlanlist(Item(home, "Shop", 1, 7, 0, "", "", "")));

            List<DMS_PlanList> items = Dms.SelectPlanList(work);
            Assert.Equal(new[] { "Report", "Review" }, items.Select(p => p.plantitle));
            Assert.Equal("Work", items[1].planname);
            Assert.Equal(5, items[1].execfreq);
            Assert.Equal("2026-02-01", items[1].taskenddate);
            Assert.Equal(3, Dms.SelectPlanList(0).Count);

            DataTable table = Dms.SelectPlanListTable(work);
            // Codes are read back as labels: task limit 1 is no time limit and 2 is by start date;
            // major level 1 is high; urgent level 2 is medium; frequency 1 is daily, 5 weekly and
            // 7 monthly; status 0 is not done and 1 is done.
            Assert.Equal(new object[] { "不限时", "高", "中", "每天", "未完成" }, CodeNames(table.Rows[0]));
            Assert.Equal(new object[] { "按开始日期", "高", "中", "每周", "已完成" }, CodeNames(table.Rows[1]));
            Assert.Equal("每月", Dms.SelectPlanListTable(home).Rows[0]["ExecFreqName"]);
            Assert.Equal(3, Dms.SelectPlanListTable(0).Rows.Count);

            items[1].plantitle = "Audit";
            items[1].taskstartdate = "";
            // CreateDate is set by hand so the edit below can be shown to keep it.
            Sql("update tblPlanList set CreateDate=? where ID=?", "2026-01-01 08:00:00", items[1].id);
            Assert.Equal(1, Dms.dms_EditPlanlist(items[1]));
            Assert.Equal("2026-01-01 08:00:00", Dms.SelectPlanList(work)[1].createdate);
            Assert.Equal("Audit", Dms.SelectPlanList(work)[1].plantitle);
            // An empty start date is stored as empty text.
            Assert.Equal("", Dms.SelectPlanList(work)[1].taskstartdate);
            Assert.Equal(1, Dms.dms_delPlanList(items[0].id));
            Assert.Equal(new[] { "Audit" }, Dms.SelectPlanList(work).Select(p => p.plantitle));
        }

        private static object[] CodeNames(DataRow row)
        {
            return new[] { row["TaskLimitName"], row["MajorLevelName"], row["UrgentLevelName"], row["ExecFreqName"], row["PlanStatusName"] };
        }

        [Fact]
        public void DuePlansAreListed()
        {
            int plan = Dms.dms_AddPlan("Work", "");
            // Dates relative to now keep the outcome independent of the day the test runs, except
            // for the weekday and day-of-month cases below.
            string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
            string tomorrow = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
            Dms.dms_AddPlanlist(Item(plan, "daily", 1, 1, 0, "", "", ""));
            Dms.dms_AddPlanlist(Item(plan, "done", 1, 1, 1, "", "", ""));
            Dms.dms_AddPlanlist(Item(plan, "started", 2, 1, 0, yesterday, tomorrow, yesterday));
            Dms.dms_AddPlanlist(Item(plan, "not yet", 2, 1, 0, tomorrow, tomorrow, tomorrow));
            Dms.dms_AddPlanlist(Item(plan, "ended", 2, 1, 0, yesterday, yesterday, yesterday));
            Dms.dms_AddPlanlist(Item(plan, "weekly", 2, 5, 0, yesterday, tomorrow, tomorrow));
            Dms.dms_AddPlanlist(Item(plan, "monthly", 2, 7, 0, yesterday, tomorrow, tomorrow));
            Dms.dms_AddPlanlist(Item(plan, "workdays", 1, 3, 0, "", "", ""));
            Dms.dms_AddPlanlist(Item(plan, "any week", 1, 5, 0, "", "", ""));
            Dms.dms_AddPlanlist(Item(plan, "weekly later", 2, 5, 0, tomorrow, tomorrow, tomorrow));

            // Due on any day: daily, which is open and has no limit; started, which is inside its
            // window; and ended, whose end has passed while it is still open. done (status 1), not
            // yet and weekly later (both starting tomorrow) are never expected.
            List<object> due = new List<object> { "daily", "started", "ended" };
            // Frequency 5 is due on Fridays, with or without a time limit.
            if (DateTime.Now.DayOfWeek == DayOfWeek.Friday)
            {
                due.Add("weekly");
            }
            // Frequency 7 is due from the 24th day of the month on.
            if (DateTime.Now.Day >= 24)
            {
                due.Add("monthly");
            }
            // Frequency 3 is due Monday to Friday.
            if (DateTime.Now.DayOfWeek != DayOfWeek.Saturday && DateTime.Now.DayOfWeek != DayOfWeek.Sunday)
            {
                due.Add("workdays");
            }
            if (DateTime.Now.DayOfWeek == DayOfWeek.Friday)
            {
                due.Add("any week");
            }
            Assert.Equal(due, Dms.SelectWaitPlanListTable().Rows.Cast<DataRow>().Select(r => r["PlanTitle"]));
            // Only started is expected here: its warning time has passed and its end is still
            // ahead, while ended is past its end and the rest warn tomorrow or not at all.
            Assert.Equal(new object[] { "started" }, Dms.SelectValidatePlanList().Rows.Cast<DataRow>().Select(r => r["PlanTitle"]));
        }

        [Fact]
        public void NamesWithQuotesAreStoredAndFound()
        {
            // Apostrophes in names and remarks are stored, matched as duplicates and found by name
            // search.
            int folder = Dms.dms_AddFolder(0, "Tom's", "it's");
            Assert.Equal(-2, Dms.dms_AddFolder(0, "Tom's", ""));
            int id = AddFile(folder, "o'neil.doc");
            Assert.Equal(id, Dms.dms_fileFind("o'neil", 2).Single().id);
            Assert.Equal("it's", Dms.getFolderInfo(folder).Tables[0].Rows[0]["Remark"]);
        }
    }
}
