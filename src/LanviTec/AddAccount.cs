/*
 * Modal dialog that asks a new account's name, refuses an empty or existing one, stores the account
 * and opens it as a tab.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace LanviTec
{
    /// <summary>
    /// Checks the name first, then stores the session. It refreshes the account list and then the
    /// multi-instance tabs, in that order, before closing. Both windows it refreshes are passed in
    /// through the constructor.
    /// </summary>
    public class AddAccount : MyMaterialPopOp
    {
        private readonly WaMultiInstance waMultiInstance;
        private readonly ManageAccounts manageAccounts;
        public MaterialTextBox2 txtAccountName;
        public MaterialButton btnSave;

        public AddAccount(WaMultiInstance _waMultiInstance, ManageAccounts _manageAccounts)
        {
            waMultiInstance = _waMultiInstance;
            manageAccounts = _manageAccounts;
            Text = Strings.AddNewAccount;
            ClientSize = new Size(360, 110);
            txtAccountName = new MaterialTextBox2 { Hint = Strings.AccountName, Location = new Point(12, 12), Width = 336 };
            btnSave = new MaterialButton { Text = Strings.Save, Location = new Point(12, 60) };
            btnSave.Click += btnSave_Click;
            Controls.Add(txtAccountName);
            Controls.Add(btnSave);
        }

        public void btnSave_Click(object sender, EventArgs e)
        {
            string name = txtAccountName.Text.Trim();
            var dbManager = new SqLiteBaseRepository();
            // The name is trimmed first, so a name of only spaces counts as empty.
            if (name == "")
            {
                Utils.showError(Strings.PleaseEnterAccountName);
                return;
            }
            // The trimmed name is the one checked. Any returned row blocks the save and leaves the
            // dialog open for another try.
            if (dbManager.ReadDataExists(name).Rows.Count > 0)
            {
                Utils.showError(Strings.AccountNameExists);
                return;
            }
            // The row must exist before loadData and CheckForSessions run, or neither refresh
            // would see the new account.
            dbManager.AddSession(name);
            manageAccounts.loadData();
            waMultiInstance.CheckForSessions();
            Close();
        }
    }
}
