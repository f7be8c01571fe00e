/*
 * Exercises the mail data-access methods reached through the inherited Mail member: contact
 * groups, contacts, the blacklist, and the inbox, outbox, draft and trash boxes. Private helpers
 * insert one row and then read back its ID, so each test can refer to the mail it just made. The
 * exact counts and lists assume every test starts with empty mail tables. Deleting from the outbox
 * or drafts moves rows into the trash, which later tests then filter and empty.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace DMS.AccessDAL.Tests
{
    public class MailDALTests : DalTest
    {
        /// <summary>
        /// Collects one column from every row in row order, so a whole result can be compared
        /// against an object array in one assertion.
        /// </summary>
        private static object[] Column(DataTable table, string name)
        {
            return table.Rows.Cast<DataRow>().Select(r => r[name]).ToArray();
        }

        /// <summary>
        /// Takes the ID of the first row matching the group name; throws if no group has that name.
        /// </summary>
        private int GroupID(string name)
        {
            return (int)Mail.IsExitGroup(name).Rows[0]["ID"];
        }

        /// <summary>
        /// Checks that the insert reports one row, then reads the newest inbox ID. Passing true
        /// lists newest first, so row 0 is the mail just stored; false lists oldest first, as the
        /// inbox test checks.
        /// </summary>
        private int Receive(string subject, char readed = '0', char attach = '0')
        {
            Assert.Equal(1, Mail.InsertInboxMailInfo("ann@a.com", "tom@t.com", subject, "body\r\n", "", readed, '0', '0', attach, "uid-" + subject, "2026-01-01 10:00:00"));
            return (int)Mail.GetEmailIDByInboxCondition(true, "").Rows[0][0];
        }

        /// <summary>
        /// Any state other than "no" stores an empty error message, so only refused mail carries
        /// ErrorMsg text.
        /// </summary>
        private int Send(string subject, string state)
        {
            Assert.Equal(1, Mail.InsertSentMailInfo("tom@t.com", "ann@a.com", subject, "body", "", '1', '0', '0', '0', state, state == "no" ? "refused" : ""));
            return (int)Mail.GetEmailIDByOutboxCondition(true, "").Rows[0][0];
        }

        private int Draft(string subject, char attach = '0')
        {
            Assert.Equal(1, Mail.InsertDraftMailInfo("tom@t.com", "ann@a.com", subject, "body", "", '0', '0', '0', attach));
            return (int)Mail.GetEmailIDByDraftCondition(true, "").Rows[0][0];
        }

        /// <summary>
        /// A name with no group gives an empty table rather than an exception.
        /// </summary>
        [Fact]
        public void ContactGroupsAreSavedFoundListedAndDeleted()
        {
            Mail.SaveGroup("Default", "1", "insert");
            Mail.SaveGroup("Friends", "3", "insert");
            Mail.SaveGroup("Family", "2", "insert");
            Assert.Empty(Mail.IsExitGroup("Others").Rows);
            // The listing follows the second argument. Friends moved to 1 ties with Default and
            // sorts before Family at 2; before the update it sorted last at 3.
            Mail.SaveGroup("Friends", "1", "update");
            Assert.Equal(new object[] { "Default", "Friends", "Family" }, Column(Mail.GetContactsGroup(), "GroupName"));

            int friends = GroupID("Friends");
            Mail.DeleteContactsGroup(friends.ToString());
            Assert.Equal(new object[] { "Default", "Family" }, Column(Mail.GetContactsGroup(), "GroupName"));
        }

        [Fact]
        public void RemovingAGroupMovesItsContactsToGroupOne()
        {
            Mail.SaveGroup("Default", "1", "insert");
            Mail.SaveGroup("Friends", "2", "insert");
            Mail.SaveGroup("Family", "3", "insert");
            int friends = GroupID("Friends");
            int family = GroupID("Family");
            // An ID of "0" inserts a new contact; a real contact ID updates that row instead.
            Mail.SaveContacts("0", family.ToString(), "Sue", "sue@s.com", "1");
            Mail.SaveContacts("0", friends.ToString(), "Bob", "bob@b.com", "2");
            Mail.SaveContacts("0", friends.ToString(), "Joe", "joe@j.com", "3");

            // Every contact in Friends is moved to group ID 1, the Default group in a fresh table.
            // The Friends group itself is left in place.
            Mail.UpdateContactsGroupID(friends.ToString());
            Assert.Empty(Mail.GetContacts(friends).Rows);
            Assert.Equal(2, Mail.GetContacts(1).Rows.Count);
            Assert.Equal(new object[] { "Sue" }, Column(Mail.GetContacts(family), "DisplayName"));
        }

        [Fact]
        public void ContactsAreSavedListedAndSearched()
        {
            Mail.SaveGroup("Friends", "1", "insert");
            Mail.SaveGroup("Work", "2", "insert");
            string friends = GroupID("Friends").ToString();
            string work = GroupID("Work").ToString();
            Mail.SaveContacts("0", friends, "Ann Lee", "ann@mail.com", "555-100");
            Mail.SaveContacts("0", work, "Bob Ray", "bob@corp.com", "555-200");
            Mail.SaveContacts("0", work, "Cid", "cid@corp.com", "777-300");

            // GetContacts takes a numeric group ID, while SaveContacts takes it as a string.
            DataTable ann = Mail.GetContacts(int.Parse(friends));
            Assert.Equal(new object[] { "Ann Lee" }, Column(ann, "DisplayName"));
            string annID = ann.Rows[0]["ID"].ToString();
            // The existing ID makes this an update that also moves Ann to Work, leaving Friends
            // empty.
            Mail.SaveContacts(annID, work, "Ann Ray", "ann@corp.com", "555-101");
            Assert.Empty(Mail.GetContacts(int.Parse(friends)).Rows);

            // Mode 0 ignores the value and returns every contact, mode 1 filters by group ID, and
            // mode 2 filters by contact ID. These rows carry lowercase column names and the joined
            // group name.
            Assert.Equal(3, Mail.GetContactsByWhere(0, "").Rows.Count);
            Assert.Equal(3, Mail.GetContactsByWhere(1, work).Rows.Count);
            DataTable one = Mail.GetContactsByWhere(2, annID);
            Assert.Equal(new object[] { "Ann Ray" }, Column(one, "displayname"));
            Assert.Equal("Work", one.Rows[0]["groupname"]);

            // Name search is a case-insensitive substring match: "ray" finds both Rays. Sorting
            // makes the assertion independent of row order.
            Assert.Equal(new object[] { "Ann Ray", "Bob Ray" }, Column(Mail.GetContactsByWhere("", "", "ray", "", ""), "displayname").OrderBy(n => n).ToArray());
            Assert.Equal(new object[] { "Bob Ray" }, Column(Mail.GetContactsByWhere("", "", "", "bob@", ""), "displayname"));
            // Filters combine: Friends is empty after the move, so the "@corp" match inside it
            // finds nothing.
            Assert.Empty(Mail.GetContactsByWhere("", friends, "", "@corp", "").Rows);
            Assert.Equal(new object[] { "Cid" }, Column(Mail.GetContactsByWhere("", "", "", "", "777"), "displayname"));
            Assert.Equal(new object[] { "Ann Ray" }, Column(Mail.GetContactsByWhere(annID, "", "", "", ""), "displayname"));
        }

        [Fact]
        public void TheBlacklistIsAddedFoundAndDeleted()
        {
            Mail.AddBlackList("spam@junk.com");
            Mail.AddBlackList("ads@junk.com");
            // An address containing a single quote is stored and searched like any other.
            Mail.AddBlackList("o'neil@mail.com");
            Assert.Equal(2, Mail.GetBlackList("junk").Rows.Count);
            // The surrounding spaces and the quote do not stop the search from matching that one
            // address.
            Assert.Equal(new object[] { "o'neil@mail.com" }, Column(Mail.GetBlackList(" o'neil "), "EMail"));

            object[] ids = Column(Mail.GetBlackList("junk"), "ID");
            // An ID list carrying extra SQL text deletes neither junk row; only a plain
            // comma-separated ID list removes them.
            Mail.DeleteBlackList(ids[0] + ") or (1=1");
            Assert.Equal(2, Mail.GetBlackList("junk").Rows.Count);
            Mail.DeleteBlackList(string.Join(",", ids));
            Assert.Empty(Mail.GetBlackList("junk").Rows);
            // An empty search matches every remaining entry, which is only the o'neil address.
            Assert.Single(Mail.GetBlackList("").Rows);
        }

        [Fact]
        public void TheInboxReceivesFiltersAndMarksMail()
        {
            int first = Receive("first", '1');
            int second = Receive("second", '0', '1');
            // Stored UIDs come back in insertion order.
            Assert.Equal(new object[] { "uid-first", "uid-second" }, Column(Mail.GetServerUID(), "UID"));
            Assert.Equal(first, Mail.GetEmailIDByInboxCondition(false, "").Rows[0][0]);
            Assert.Equal(second, Mail.GetEmailIDByInboxCondition(false, "b.IsAttach=true").Rows[0][0]);

            DataTable all = Mail.GetEmailInfoByInboxCondition(0, "", "", "", "", "");
            Assert.Equal(2, all.Rows.Count);
            // The body was inserted with a trailing "\r\n" but is read back as "body".
            Assert.Equal("body", all.Rows[0]["EmailBody"]);
            // The first filter selects read mail. " TRUE" with spaces and upper case still
            // matches, picking only the mail received with the read flag '1'.
            Assert.Equal(new object[] { "first" }, Column(Mail.GetEmailInfoByInboxCondition(0, " TRUE", "", "", "", ""), "EmailSubject"));
            // With three flags "false" and the fourth "true", only the mail received with an
            // attachment matches.
            Assert.Equal(new object[] { "second" }, Column(Mail.GetEmailInfoByInboxCondition(0, "false", "false", "false", "true", ""), "EmailSubject"));
            Assert.Equal(new object[] { "second" }, Column(Mail.GetEmailInfoByInboxCondition(second, "", "", "", "", ""), "EmailSubject"));
            // The last argument is added as an extra condition over the b alias.
            Assert.Equal(new object[] { "uid-first" }, Column(Mail.GetEmailInfoByInboxCondition(0, "", "", "", "", "b.EmailSubject='first'"), "UID"));

            // All-'0' flags report no changed row. Setting the first two flags reports one row,
            // after which both mails count as read.
            Assert.Equal(0, Mail.SetEmailInfoState(second.ToString(), '0', '0', '0', '0'));
            Assert.Equal(1, Mail.SetEmailInfoState(second.ToString(), '1', '1', '0', '0'));
            Assert.Equal(2, Mail.GetEmailInfoByInboxCondition(0, "true", "", "", "", "").Rows.Count);
            Assert.Equal(new object[] { "second" }, Column(Mail.GetEmailInfoByInboxCondition(0, "", "true", "", "", ""), "EmailSubject"));
            // A non-numeric ID changes nothing and returns 0.
            Assert.Equal(0, Mail.SetEmailInfoState("x", '1', '0', '0', '0'));
        }

        [Fact]
        public void SentMailIsListedAndDeletedToTheTrash()
        {
            int ok = Send("ok mail", "ok");
            int failed = Send("failed mail", "no");
            Assert.Equal(ok, Mail.GetEmailIDByOutboxCondition(false, "").Rows[0][0]);
            Assert.Equal(2, Mail.GetEmailInfoByOutboxCondition(0, "", "").Rows.Count);
            // The second filter is the send state, so "no" selects the refused mail with its error
            // text.
            DataTable no = Mail.GetEmailInfoByOutboxCondition(0, "false", "no");
            Assert.Equal(new object[] { "failed mail" }, Column(no, "EmailSubject"));
            Assert.Equal("refused", no.Rows[0]["ErrorMsg"]);
            Assert.Equal(new object[] { ok }, Column(Mail.GetEmailInfoByOutboxCondition(0, "", "ok"), "ID"));

            // The count of moved rows is returned; the mail leaves the outbox and shows up in the
            // trash with its subject.
            Assert.Equal(1, Mail.DeleteOutboxs(failed.ToString()));
            Assert.Equal(new object[] { "ok mail" }, Column(Mail.GetEmailInfoByOutboxCondition(0, "", ""), "EmailSubject"));
            Assert.Equal(new object[] { "failed mail" }, Column(Mail.GetEmailInfoByTrashCondition(0, "", ""), "EmailSubject"));
            // An empty ID list moves nothing and returns 0.
            Assert.Equal(0, Mail.DeleteOutboxs(""));
        }

        [Fact]
        public void DraftsAreListedAndDeletedToTheTrash()
        {
            int plain = Draft("plain");
            int attached = Draft("attached", '1');
            Assert.Equal(plain, Mail.GetEmailIDByDraftCondition(false, "").Rows[0][0]);
            Assert.Equal(2, Mail.GetEmailInfoByDraftCondition(0, "").Rows.Count);
            // The single draft filter is the attachment flag.
            Assert.Equal(new object[] { "attached" }, Column(Mail.GetEmailInfoByDraftCondition(0, "true"), "EmailSubject"));

            // Both drafts are moved in one call from a comma-separated ID list.
            Assert.Equal(2, Mail.DeleteDrafts(plain + "," + attached));
            Assert.Empty(Mail.GetEmailInfoByDraftCondition(0, "").Rows);
            Assert.Equal(2, Mail.GetEmailInfoByTrashCondition(0, "", "").Rows.Count);
        }

        [Fact]
        public void TheTrashIsFilteredAndEmptied()
        {
            int plain = Draft("plain");
            int attached = Draft("attached", '1');
            Mail.DeleteDrafts(plain + "," + attached);
            // The second trash filter is the attachment flag. No trashed draft has the first flag
            // set, so "true" there finds nothing.
            Assert.Equal(new object[] { "attached" }, Column(Mail.GetEmailInfoByTrashCondition(0, "false", "true"), "EmailSubject"));
            Assert.Empty(Mail.GetEmailInfoByTrashCondition(0, "true", "").Rows);

            // Deleting from the trash removes the row for good, leaving only the attached draft.
            Assert.Equal(1, Mail.DeleteTrash(plain.ToString()));
            Assert.Equal(new object[] { "attached" }, Column(Mail.GetEmailInfoByTrashCondition(0, "", ""), "EmailSubject"));
        }

        [Fact]
        public void EachBoxOpensAMailByTheMailsID()
        {
            // Inserts alternate between boxes so that IDs interleave. Each box must find its own
            // mail by ID, and the trashed mail keeps the ID it had in the outbox.
            int draft = Draft("draft");
            int received = Receive("received");
            int second = Draft("second draft");
            int sent = Send("sent", "ok");
            int trashed = Send("trashed", "ok");
            Mail.DeleteOutboxs(trashed.ToString());

            Assert.Equal(new object[] { "received" }, Column(Mail.GetEmailInfoByInboxCondition(received, "", "", "", "", ""), "EmailSubject"));
            Assert.Equal(new object[] { "second draft" }, Column(Mail.GetEmailInfoByDraftCondition(second, ""), "EmailSubject"));
            Assert.Equal(new object[] { "sent" }, Column(Mail.GetEmailInfoByOutboxCondition(sent, "", ""), "EmailSubject"));
            Assert.Equal(new object[] { "trashed" }, Column(Mail.GetEmailInfoByTrashCondition(trashed, "", ""), "EmailSubject"));
            Assert.Equal(new object[] { "draft" }, Column(Mail.GetEmailInfoByDraftCondition(draft, ""), "EmailSubject"));
        }
    }
}
