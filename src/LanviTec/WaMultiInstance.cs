/*
 * Main window: one tab per loaded account, each holding that account's MainUC. The tabs follow the
 * Sessions table; Manage Accounts opens the account list, which calls back to add, remove or
 * rebuild tabs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin;
using MaterialSkin.Controls;

namespace LanviTec
{
    public class WaMultiInstance : MaterialForm
    {
        private MaterialSkinManager materialSkinManager;
        public TabControl tabControl1;
        private MaterialButton btnManageAccounts;

        public WaMultiInstance()
        {
            InitializeComponent();
            materialSkinManager = Utils.SetColorScheme(materialSkinManager, this);
            Icon = Strings.AppIcon;
            Text = Strings.AppName;
        }

        private void WaMultiInstance_Load(object sender, EventArgs e)
        {
            CheckForSessions();
        }

        /// <summary>
        /// Opens a tab for every loaded account that has none yet.
        /// </summary>
        public void CheckForSessions()
        {
            foreach (DataRow dr in new SqLiteBaseRepository().ReadData().Rows)
            {
                string sessionId = dr["sesionID"].ToString();
                if (dr["isLoaded"].ToString() != "1" || tabControl1.TabPages.ContainsKey(sessionId))
                    continue;

                ProxyModel proxyModel = null;
                if (dr["Proxy_Enabled"].ToString() == "1")
                {
                    proxyModel = new ProxyModel
                    {
                        Proxy_Server = dr["Proxy_Server"].ToString(),
                        Proxy_Port = dr["Proxy_Port"].ToString(),
                        Proxy_UserName = dr["Proxy_UserName"].ToString(),
                        Proxy_Password = dr["Proxy_Password"].ToString()
                    };
                }
                var tabPage = new TabPage(dr["sessionName"].ToString()) { Name = sessionId };
                tabPage.Controls.Add(new MainUC(sessionId, dr["sessionName"].ToString(), proxyModel, materialSkinManager) { Dock = DockStyle.Fill });
                tabControl1.TabPages.Add(tabPage);
            }
        }

        public void removeTab(string sessionId)
        {
            var tabPage = tabControl1.TabPages[sessionId];
            if (tabPage == null)
                return;
            tabControl1.TabPages.Remove(tabPage);
            tabPage.Dispose();
        }

        public void ReCreateTabs()
        {
            foreach (TabPage tabPage in tabControl1.TabPages.Cast<TabPage>().ToList())
                removeTab(tabPage.Name);
            CheckForSessions();
        }

        private void btnManageAccounts_Click(object sender, EventArgs e)
        {
            new ManageAccounts(this).ShowDialog();
        }

        private void InitializeComponent()
        {
            tabControl1 = new TabControl { Dock = DockStyle.Fill, Name = "tabControl1" };
            btnManageAccounts = new MaterialButton { Dock = DockStyle.Top, Text = Strings.ManageAccounts, Name = "btnManageAccounts" };
            btnManageAccounts.Click += btnManageAccounts_Click;
            SuspendLayout();
            ClientSize = new Size(1280, 800);
            Controls.Add(tabControl1);
            Controls.Add(btnManageAccounts);
            Name = "WaMultiInstance";
            Load += WaMultiInstance_Load;
            ResumeLayout(false);
        }
    }
}
