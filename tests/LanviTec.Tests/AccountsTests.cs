/*
 * Drives account management end to end on the UI thread, against a database that FreshDb prepares
 * before each test because xUnit builds the class anew for every test. Accounts are created
 * through the repository or the AddAccount form. Each test then checks both the tab captions of
 * WaMultiInstance and the stored rows. The first test takes one account through add, unload,
 * reload and delete by clicking its row in the Manage Accounts grid, and uses a one-shot timer to
 * reach that modal dialog while it is open. The other tests check that saved proxy settings reach
 * the account's browser, and that blank or duplicate names are refused.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin.Controls;
using Xunit;

namespace LanviTec.Tests
{
    public class AccountsTests
    {
        private readonly SqLiteBaseRepository repo;

        public AccountsTests()
        {
            TestEnv.FreshDb();
            repo = new SqLiteBaseRepository();
        }

        /// <summary>
        /// Tab captions in display order; the tests compare whole arrays, so both the order and the
        /// count of tabs matter.
        /// </summary>
        static string[] Tabs(WaMultiInstance main) => main.tabControl1.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray();

        [Fact]
        public void Accounts_are_added_then_unloaded_loaded_and_deleted_through_the_account_grid()
        {
            TestEnv.OnUi(async () =>
            {
                repo.AddSession("One");
                var main = new WaMultiInstance();
                main.Show();
                Assert.Equal(new[] { "One" }, Tabs(main));

                var add = new AddAccount(main, new ManageAccounts(main));
                add.txtAccountName.Text = "Two";
                add.btnSave_Click(null, null);
                Assert.Equal(new[] { "One", "Two" }, Tabs(main));
                // Tab pages are keyed by session id, so the id is read back from the row just
                // stored under the name Two.
                string twoId = repo.ReadDataExists("Two").Rows[0]["sesionID"].ToString();
                main.tabControl1.SelectedTab = main.tabControl1.TabPages[twoId];
                var uc = (MainUC)main.tabControl1.TabPages[twoId].Controls[0];
                // Uses the longer limit of 90 because the panel's page must finish loading, with
                // its scheduleRun element present, before scheduling and unloading mean anything.
                await TestEnv.WaitFor(() => Session.Field<WebBrowser>(uc, "webBrowser11").Document?.GetElementById("scheduleRun") != null, 90);
                // A schedule an hour ahead makes scheduleAdded start the panel's timer; after the
                // unload the test checks that this timer has stopped.
                repo.InsertSchedule(twoId, "Later", DateTime.Now.AddHours(1), "{}");
                uc.scheduleAdded();
                Assert.True(uc.schedulerTimer.Enabled);

                // Manage Accounts opened as its button opens it (modal); the clicks on Two's row are
                // made while it is open, then it is closed
                Action<Action<Action<int>>> manageAccounts = clicks =>
                {
                    Exception failed = null;
                    // btnManageAccounts_Click shows the dialog modally, so the call below returns
                    // only once the form closes. This timer ticks inside that modal loop, stops
                    // itself so it fires once, makes the clicks and closes the dialog.
                    var open = new Timer { Interval = 200 };
                    open.Tick += (o, e) =>
                    {
                        open.Stop();
                        var manage = Application.OpenForms.OfType<ManageAccounts>().Single();
                        try
                        {
                            var grid = Session.Field<DataGridView>(manage, "dataGridView1");
                            // Each grid row carries its DataRow in Tag; Two's row is found by
                            // sessionName, so its index does not depend on the row order.
                            int row = grid.Rows.Cast<DataGridViewRow>().Single(r => ((DataRow)r.Tag)["sessionName"].ToString() == "Two").Index;
                            clicks(column =>
                            {
                                // The current cell is set as well as the event arguments, as a
                                // real click would set both.
                                grid.CurrentCell = grid.Rows[row].Cells[column];
                                Session.Call(manage, "dataGridView1_CellClick", grid, new DataGridViewCellEventArgs(column, row));
                            });
                        }
                        catch (Exception ex) { failed = ex; }
                        manage.Close();
                    };
                    open.Start();
                    Session.Call(main, "btnManageAccounts_Click", null, EventArgs.Empty);
                    // An exception in the tick was caught there so the dialog still closed; it is
                    // rethrown here, after the modal call has returned.
                    if (failed != null) throw failed;
                };
                List<string> refused = null;
                manageAccounts(click =>
                {
                    // Column 2 on a loaded account only shows the unload-first message. Column 1
                    // then toggles loading: here it unloads, and in the later call it loads again.
                    refused = TestEnv.Messages(() => click(2));
                    click(1);
                });
                Assert.Equal(new[] { Strings.Unloadtheaccounttomanagesettings }, refused);

                // unload: the tab goes, and nothing of that account runs on, even once a panel
                // load that was pending has finished
                await Task.Delay(5000);
                Assert.Equal(new[] { "One" }, Tabs(main));
                // The unload is stored as isLoaded "0" on the session row.
                Assert.Equal("0", repo.getSessionById(twoId).Rows[0]["isLoaded"].ToString());
                Assert.False(uc.schedulerTimer.Enabled);
                manageAccounts(click => click(1));
                Assert.Equal(new[] { "One", "Two" }, Tabs(main));

                // delete, answered Yes in the confirmation
                string profile = Path.Combine(Config.GetProfilesFolderPath(), twoId);
                // The profile folder must exist before the delete, so its removal can be checked
                // afterwards.
                await TestEnv.WaitFor(() => Directory.Exists(profile));
                var answer = new Timer { Interval = 200 };
                // The delete asks for confirmation in a MaterialDialog; this repeating timer sets
                // OK on every such dialog that is open.
                answer.Tick += (o, e) => Application.OpenForms.OfType<MaterialDialog>().ToList().ForEach(d => d.DialogResult = DialogResult.OK);
                answer.Start();
                // Column 3 deletes the row; the tab, the database row and the profile folder must
                // all be gone afterwards.
                manageAccounts(click => click(3));
                answer.Stop();
                Assert.Equal(new[] { "One" }, Tabs(main));
                Assert.Equal(0, repo.ReadDataExists("Two").Rows.Count);
                Assert.False(Directory.Exists(profile));
                main.Close();
            });
        }

        [Fact]
        public void A_proxy_saved_in_settings_reaches_the_account_session()
        {
            TestEnv.OnUi(async () =>
            {
                string id = repo.AddSession("Proxied");
                // The settings are saved while the account is marked unloaded ("0"); it is then
                // marked loaded ("1") so that the new WaMultiInstance opens a tab keyed by its id.
                repo.loadUnloadAccount(id, "0");
                var settings = new AccountSettings("Proxied", id);
                settings.txtServer.Text = "127.0.0.1";
                settings.txtPort.Text = "3128";
                settings.txtUserName.Text = "user";
                settings.txtPassword.Text = "secret";
                settings.chkEnabled.Checked = true;
                settings.btnSave_Click(null, null);

                repo.loadUnloadAccount(id, "1");
                var main = new WaMultiInstance();
                main.Show();
                var uc = (MainUC)main.tabControl1.TabPages[id].Controls[0];
                await TestEnv.WaitFor(() => uc.wv != null, 90);
                var core = uc.wv.CoreWebView2;
                // Server and port reach the WebView2 arguments as one host:port value. The user
                // name and password are not in the arguments; the test waits for them on the
                // core's BasicAuthenticationResponse.
                Assert.Contains("--proxy-server=127.0.0.1:3128", core.Environment.Options.AdditionalBrowserArguments);
                await TestEnv.WaitFor(() => core.BasicAuthenticationResponse != null);
                Assert.Equal("user", core.BasicAuthenticationResponse.UserName);
                Assert.Equal("secret", core.BasicAuthenticationResponse.Password);
                main.Close();
            });
        }

        [Fact]
        public void Empty_or_existing_account_names_are_refused()
        {
            TestEnv.OnUi(() =>
            {
                repo.AddSession("One");
                var main = new WaMultiInstance();
                var add = new AddAccount(main, new ManageAccounts(main));
                // A single space is refused as empty, so whitespace-only names count as blank.
                add.txtAccountName.Text = " ";
                Assert.Equal(new[] { Strings.PleaseEnterAccountName }, TestEnv.Messages(() => add.btnSave_Click(null, null)));
                add.txtAccountName.Text = "One";
                Assert.Equal(new[] { Strings.AccountNameExists }, TestEnv.Messages(() => add.btnSave_Click(null, null)));
                // Neither refusal writes a row; only One remains.
                Assert.Equal(1, repo.ReadData().Rows.Count);
            });
        }
    }
}
