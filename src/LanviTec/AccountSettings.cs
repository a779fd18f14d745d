/*
 * Modal dialog for one account's proxy: server, port, user name, password and whether it is used.
 * MainUC starts the account through the proxy the next time the account is loaded.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace LanviTec
{
    /// <summary>
    /// Reads the proxy columns of one session row into four text boxes and a check box. On Save it
    /// writes the values back through the repository and closes. Each step makes its own repository
    /// object instead of keeping one.
    /// </summary>
    public class AccountSettings : MyMaterialPopOp
    {
        private readonly string sessionId;
        public MaterialTextBox2 txtServer, txtPort, txtUserName, txtPassword;
        public MaterialCheckbox chkEnabled;
        public MaterialButton btnSave;

        public AccountSettings(string sessionName, string _sessionId)
        {
            sessionId = _sessionId;
            Text = Strings.Settings + " - " + sessionName;
            ClientSize = new Size(360, 300);
            txtServer = Box(Strings.ProxyServer, 0);
            txtPort = Box(Strings.Port, 1);
            txtUserName = Box(Strings.UserName, 2);
            txtPassword = Box(Strings.Password, 3);
            txtPassword.UseSystemPasswordChar = true;
            chkEnabled = new MaterialCheckbox { Text = Strings.EnableProxy, Location = new Point(12, 204), AutoSize = true };
            btnSave = new MaterialButton { Text = Strings.Save, Location = new Point(12, 250) };
            btnSave.Click += btnSave_Click;
            Controls.Add(chkEnabled);
            Controls.Add(btnSave);

            // Rows[0] expects the session id to match a row; if none matches, the index throws and
            // the dialog is never shown. Proxy_Enabled counts as on only when its text is exactly
            // "1".
            DataRow dr = new SqLiteBaseRepository().getSessionById(sessionId).Rows[0];
            txtServer.Text = dr["Proxy_Server"].ToString();
            txtPort.Text = dr["Proxy_Port"].ToString();
            txtUserName.Text = dr["Proxy_UserName"].ToString();
            txtPassword.Text = dr["Proxy_Password"].ToString();
            chkEnabled.Checked = dr["Proxy_Enabled"].ToString() == "1";
        }

        /// <summary>
        /// Fields are stacked 48 pixels apart starting at y=12. Row 3 (password) lands at y=156,
        /// which leaves the check box at 204 just below it.
        /// </summary>
        private MaterialTextBox2 Box(string hint, int row)
        {
            var box = new MaterialTextBox2 { Hint = hint, Location = new Point(12, 12 + row * 48), Width = 336 };
            Controls.Add(box);
            return box;
        }

        public void btnSave_Click(object sender, EventArgs e)
        {
            // Server, port and user name are trimmed, but the password is saved as typed, with any
            // surrounding spaces. The port is stored as text, with no check that it is a number.
            // The flag is stored as 1 or 0, the same form the constructor reads.
            new SqLiteBaseRepository().setProxyDetails(sessionId, txtServer.Text.Trim(), txtPort.Text.Trim(),
                txtUserName.Text.Trim(), txtPassword.Text, chkEnabled.Checked ? 1 : 0);
            Close();
        }
    }
}
