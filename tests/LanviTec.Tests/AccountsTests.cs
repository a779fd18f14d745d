using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.Models;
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

        [Fact]
        public void Accounts_are_added_unloaded_and_deleted_as_tabs()
        {
            TestEnv.OnUi(async () =>
            {
                repo.AddSession("One");
                var main = new WaMultiInstance();
                main.Show();
                Assert.Equal(new[] { "One" }, main.tabControl1.TabPages.Cast<TabPage>().Select(t => t.Text));

                var manage = new ManageAccounts(main);
                var add = new AddAccount(main, manage);
                add.txtAccountName.Text = "Two";
                add.btnSave_Click(null, null);
                Assert.Equal(new[] { "One", "Two" }, main.tabControl1.TabPages.Cast<TabPage>().Select(t => t.Text));
                string twoId = repo.ReadDataExists("Two").Rows[0]["sesionID"].ToString();
                Assert.IsType<MainUC>(main.tabControl1.TabPages[twoId].Controls[0]);

                repo.loadUnloadAccount(twoId, "0");
                main.removeTab(twoId);
                Assert.Single(main.tabControl1.TabPages);

                await TestEnv.WaitFor(() => Directory.Exists(Path.Combine(Config.GetProfilesFolderPath(), twoId)));
                repo.DeleteSession(twoId);
                Directory.Delete(Path.Combine(Config.GetProfilesFolderPath(), twoId), true);
                main.ReCreateTabs();
                Assert.Equal(new[] { "One" }, main.tabControl1.TabPages.Cast<TabPage>().Select(t => t.Text));
                Assert.Equal(0, repo.ReadDataExists("Two").Rows.Count);
                main.Close();
            });
        }

        [Fact]
        public void A_proxy_saved_in_settings_reaches_the_account_session()
        {
            TestEnv.OnUi(async () =>
            {
                string id = repo.AddSession("Proxied");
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
                add.txtAccountName.Text = " ";
                Assert.Equal(new[] { Strings.PleaseEnterAccountName }, TestEnv.Messages(() => add.btnSave_Click(null, null)));
                add.txtAccountName.Text = "One";
                Assert.Equal(new[] { Strings.AccountNameExists }, TestEnv.Messages(() => add.btnSave_Click(null, null)));
                Assert.Equal(1, repo.ReadData().Rows.Count);
            });
        }
    }
}
