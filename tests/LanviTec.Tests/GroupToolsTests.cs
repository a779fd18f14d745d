/*
 * UI tests for the group tools: joining, link checks, destroying, data extraction, number
 * filtering and group management. Each test starts a Session against the scripted web client and
 * drives a form by setting its controls and calling its click handlers directly. It then waits for
 * the grid to fill and checks the grid, the client's account state through `s.Js`, and the outbox
 * log of actions the client recorded. Exports are read back from temporary .xlsx files with
 * EPPlus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using OfficeOpenXml;
using Xunit;

namespace LanviTec.Tests
{
    public class GroupToolsTests
    {
        public GroupToolsTests()
        {
            // Each test starts from an empty database, since the constructor runs before every
            // test.
            TestEnv.FreshDb();
        }

        /// <summary>
        /// Returns column `c` of every grid row as strings; a null cell value becomes an empty
        /// string through Convert.ToString.
        /// </summary>
        static List<string> Column(DataGridView grid, int c) => grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[c].Value)).ToList();

        static List<string[]> ReadXlsx(string path)
        {
            using (var p = new ExcelPackage(new FileInfo(path)))
            {
                var ws = p.Workbook.Worksheets[1];
                // Reads worksheet 1 as displayed text, from row 1 and column 1 to the end of its
                // used range, so the header row is element 0.
                return Enumerable.Range(1, ws.Dimension.End.Row).Select(r => Enumerable.Range(1, ws.Dimension.End.Column).Select(c => ws.Cells[r, c].Text).ToArray()).ToList();
            }
        }

        /// <summary>
        /// A fresh GUID per call keeps exports from clashing between tests and runs.
        /// </summary>
        static string TempXlsx() => Path.Combine(Path.GetTempPath(), "lanvitec-" + Guid.NewGuid() + ".xlsx");

        /// <summary>
        /// Outbox entries are JSON objects with a "kind" field such as join, remove, leave or send;
        /// this returns the matching entries as JSON text.
        /// </summary>
        static List<string> Kinds(string kind) => Session.Outbox().Where(l => (string)l["kind"] == kind).Select(l => l.ToString()).ToList();

        [Fact]
        public void Joining_two_links_one_bad_records_one_join_and_one_reason()
        {
            // Work runs on the UI thread because the forms and the embedded browser must be used
            // from there.
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                s.Js("__account.groups[1].participants.shift()");
                var w = new GroupsJoiner(s.UC);
                w.Show();
                // The second link carries an invite code the sample account does not know, so it
                // must produce an error row and no join.
                w.txtLinks.Text = "https://chat.whatsapp.com/INVITE2\r\nhttps://chat.whatsapp.com/NOSUCH";
                w.txtDelay.Text = "1";
                w.btnStart_Click(null, null);
                // Handlers work asynchronously, so the test polls until both rows exist before it
                // reads the status column.
                await TestEnv.WaitFor(() => w.dataGridView1.Rows.Count == 2);
                Assert.Equal(new[] { Strings.Joined, "Invalid invite code" }, Column(w.dataGridView1, 1));
                // Single() also asserts that exactly one join was sent, meaning the bad link
                // caused none.
                Assert.Contains("\"INVITE2\"", Kinds("join").Single());
                Assert.Equal("true", s.Js("__account.groups[1].participants.indexOf('15550000001@c.us') >= 0"));
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void Links_are_verified_without_joining()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = new GroupLinkVerify(s.UC);
                w.Show();
                // The second line has no URL prefix; a bare unknown code still gets its own row,
                // marked invalid.
                w.txtLinks.Text = "https://chat.whatsapp.com/INVITE1\nNOSUCH";
                w.btnVerify_Click(null, null);
                await TestEnv.WaitFor(() => w.dataGridView1.Rows.Count == 2);
                var cells = w.dataGridView1.Rows[0].Cells;
                // For a valid link, columns 1 to 3 hold the status, the group name and the member
                // count.
                Assert.Equal(new object[] { Strings.Valid, "Friends", "3" }, new[] { cells[1].Value, cells[2].Value, cells[3].Value });
                Assert.Equal(Strings.Invalid, w.dataGridView1.Rows[1].Cells[1].Value);
                // Verifying only looks links up; no join entry may reach the outbox.
                Assert.Empty(Kinds("join"));
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void A_destroyed_group_has_no_members_left_and_the_account_has_left_it()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = new GroupDestroyer(s.UC);
                w.Show();
                // The form loads its group list by itself after Show, so the test waits for rows
                // before selecting one.
                await TestEnv.WaitFor(() => w.dataGridView1.Rows.Count > 0);
                Assert.Equal(new[] { "Friends" }, Column(w.dataGridView1, 0));
                w.dataGridView1.Rows[0].Selected = true;
                w.btnDestroy_Click(null, null);
                await TestEnv.WaitFor(() => Column(w.dataGridView1, 1)[0] == Strings.Done);
                // Destroying removes both other members one by one (two remove entries) and then
                // leaves the group once.
                Assert.Equal("0", s.Js("__account.groups[0].participants.length"));
                Assert.Equal(2, Kinds("remove").Count);
                Assert.Contains("120363000000000001@g.us", Kinds("leave").Single());
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void An_extracted_list_matches_the_sample_account()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = new DataExtractor(s.UC);
                w.Show();
                var expected = new[] {
                    new[] { "15550000002", "15550000003" },
                    new[] { "15550000002", "15550000003", "15550000009" },
                    new[] { "120363000000000001@g.us", "120363000000000002@g.us" } };
                // Kinds 0 to 2 are checked against the expected arrays in turn. Rows are cleared
                // first so the wait sees this run's rows, and waiting for the button to be enabled
                // again means the extraction has finished.
                for (int kind = 0; kind < 3; kind++)
                {
                    w.cmbKind.SelectedIndex = kind;
                    w.dataGridView1.Rows.Clear();
                    w.btnExtract_Click(null, null);
                    await TestEnv.WaitFor(() => w.dataGridView1.Rows.Count > 0 && w.btnExtract.Enabled);
                    // Sorted because only the set of values is asserted, not the grid order.
                    Assert.Equal(expected[kind], Column(w.dataGridView1, 0).OrderBy(x => x));
                }
                // After the loop the grid holds the third kind, group ids and names, which is what
                // gets exported next.
                Assert.Equal(new[] { "Customers", "Friends" }, Column(w.dataGridView1, 1).OrderBy(x => x));
                string path = TempXlsx();
                w.exportData(path);
                var rows = ReadXlsx(path);
                // The export writes a header row of localized captions, then the grid rows in grid
                // order.
                Assert.Equal(new[] { Strings.GroupId, Strings.GroupName }, rows[0]);
                Assert.Equal(Column(w.dataGridView1, 0), rows.Skip(1).Select(r => r[0]));
                Assert.Equal(Column(w.dataGridView1, 1), rows.Skip(1).Select(r => r[1]));
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void The_filter_separates_known_from_unknown_numbers()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = new NumberFilter(s.UC);
                w.Show();
                string input = TempXlsx();
                // The imported workbook has a "Phone" header above two numbers; the header does
                // not reach the grid.
                DataExtractor.exportToExcel(input, new[] { "Phone" }, new List<string[]> { new[] { "15550000004" }, new[] { "15550009998" } });
                w.txtNumbers.Text = "15550000002\r\n15550009999";
                w.importNumbers(input);
                w.btnCheck_Click(null, null);
                await TestEnv.WaitFor(() => w.dataGridView1.Rows.Count == 4);
                // Typed numbers come first, then imported ones in file order, each marked on or
                // not on the network.
                Assert.Equal(new[] { "15550000002", "15550009999", "15550000004", "15550009998" }, Column(w.dataGridView1, 0));
                Assert.Equal(new[] { Strings.OnTheNetwork, Strings.NotOnTheNetwork, Strings.OnTheNetwork, Strings.NotOnTheNetwork }, Column(w.dataGridView1, 1));
                string path = TempXlsx();
                w.exportNumbers(path);
                // The export keeps only the numbers found on the network, under a Number header.
                Assert.Equal(new[] { Strings.Number, "15550000002", "15550000004" }, ReadXlsx(path).Select(r => r[0]));
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void Group_management_exports_every_member_rates_spam_exits_and_removes()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                // Two messages arrive in the first group, one with a link and one without; the
                // spam rate computed below is 1 of 2, shown as "50 %".
                s.Js("__arrive({from:'120363000000000001@g.us',author:'15550000002@c.us',body:'Buy at https://spam.example'})");
                s.Js("__arrive({from:'120363000000000001@g.us',author:'15550000003@c.us',body:'Hello all'})");
                var w = new GroupManagement(s.UC);
                w.Show();
                // Session.Field and Session.Call reach private members by name, since this form's
                // grid and menu handlers are not public.
                var grid = Session.Field<DataGridView>(w, "dataGridView1");
                await TestEnv.WaitFor(() => grid.Rows.Count == 2);
                Action<string> click = name => Session.Call(w, name, null, EventArgs.Empty);
                // The selection is cleared first so the later actions apply to Friends alone.
                grid.ClearSelection();
                var friends = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "Friends");
                friends.Selected = true;

                string path = TempXlsx();
                await w.exportGroupMembers(path);
                var rows = ReadXlsx(path);
                // This export's header is the fixed text "Number" and "GroupName", not localized
                // captions.
                Assert.Equal(new[] { "Number", "GroupName" }, rows[0]);
                Assert.Equal(new[] { "15550000001", "15550000002", "15550000003" }, rows.Skip(1).Select(r => r[0]).OrderBy(x => x));
                Assert.All(rows.Skip(1), r => Assert.Equal("Friends", r[1]));

                click("calculateSpamToolStripMenuItem_Click");
                await TestEnv.WaitFor(() => (string)friends.Cells[6].Value == "50 %");

                // Exiting sends one leave, sets column 2 to No and removes the account from the
                // first group.
                click("exitGroupsToolStripMenuItem_Click");
                await TestEnv.WaitFor(() => Kinds("leave").Count == 1);
                await TestEnv.WaitFor(() => (string)friends.Cells[2].Value == Strings.No);
                Assert.Equal("false", s.Js("__account.groups[0].participants.indexOf('15550000001@c.us') >= 0"));

                // Removing from the list deletes only the selected row, so Customers remains.
                click("removeFromListToolStripMenuItem_Click");
                await TestEnv.WaitFor(() => grid.Rows.Count == 1);
                Assert.Equal("Customers", grid.Rows[0].Cells[0].Value);
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void Empty_lists_and_selections_are_refused()
        {
            TestEnv.OnUi(() =>
            {
                // A MainUC with no started session is enough, because every handler must refuse
                // before it touches the client. Each call must show exactly one message with the
                // expected text.
                var uc = new MainUC("none", "Test");
                var joiner = new GroupsJoiner(uc);
                joiner.txtLinks.Text = " \r\n";
                Assert.Equal(new[] { Strings.PleaseEnterGroupLinks }, TestEnv.Messages(() => joiner.btnStart_Click(null, null)));
                Assert.Equal(new[] { Strings.PleaseEnterGroupLinks }, TestEnv.Messages(() => new GroupLinkVerify(uc).btnVerify_Click(null, null)));
                Assert.Equal(new[] { Strings.PleaseSelectGroups }, TestEnv.Messages(() => new GroupDestroyer(uc).btnDestroy_Click(null, null)));
                Assert.Equal(new[] { Strings.PleaseEnterNumbers }, TestEnv.Messages(() => new NumberFilter(uc).btnCheck_Click(null, null)));
            });
        }
    }
}
