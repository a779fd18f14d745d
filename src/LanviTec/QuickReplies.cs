/*
 * The quick replies of an account and those saved for all accounts: a title and a message with
 * attachments (a ticked file carries the message as its caption), kept as BroadcastTransactionModel
 * JSON. MainUC shows one button per reply under an open chat and sends the reply to that chat.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;
using Newtonsoft.Json;

namespace LanviTec
{
    public class QuickReplies : MyMaterialPopOp
    {
        /// <summary>
        /// Used both to load this account's replies and to insert new ones under it.
        /// </summary>
        private readonly string profileId;
        private readonly MainUC mainUC;
        /// <summary>
        /// Id of the row being edited, as text. Null means the next save inserts a new reply.
        /// </summary>
        private string editId;
        public MaterialListView lstReplies;
        public MaterialTextBox2 txtTitle;
        public MaterialMultiLineTextBox2 txtMessage;
        public CheckedListBox lstFiles;
        public MaterialCheckbox chkAllAccounts;
        public MaterialButton btnAddFile, btnRemoveFile, btnNew, btnSave, btnDelete;

        public QuickReplies(string _profileId, MainUC _mainUC)
        {
            profileId = _profileId;
            mainUC = _mainUC;
            InitializeComponent();
            loadReplies();
            clearFields();
        }

        private void InitializeComponent()
        {
            Text = Strings.QuickReplies + " - " + mainUC.sessionName;
            ClientSize = new Size(720, 560);
            lstReplies = new MaterialListView { Location = new Point(12, 70), Size = new Size(696, 160), MultiSelect = false, HideSelection = false };
            lstReplies.Columns.Add(Strings.Title, 200);
            lstReplies.Columns.Add(Strings.Message, 380);
            lstReplies.Columns.Add(Strings.AllAccounts, 100);
            lstReplies.SelectedIndexChanged += lstReplies_SelectedIndexChanged;
            txtTitle = new MaterialTextBox2 { Hint = Strings.Title, Location = new Point(12, 240), Width = 696 };
            txtMessage = new MaterialMultiLineTextBox2 { Hint = Strings.Message, Location = new Point(12, 290), Size = new Size(400, 200) };
            var lblFiles = new MaterialLabel { Text = Strings.TickedFilesCarryTheMessage, Location = new Point(428, 290), Size = new Size(280, 20) };
            lstFiles = new CheckedListBox { Location = new Point(428, 312), Size = new Size(280, 130), CheckOnClick = true };
            btnAddFile = new MaterialButton { Text = Strings.AddFile, Location = new Point(428, 450) };
            btnRemoveFile = new MaterialButton { Text = Strings.RemoveFile, Location = new Point(560, 450) };
            chkAllAccounts = new MaterialCheckbox { Text = Strings.AllAccounts, Location = new Point(12, 500), AutoSize = true };
            btnNew = new MaterialButton { Text = Strings.New, Location = new Point(300, 505) };
            btnSave = new MaterialButton { Text = Strings.Save, Location = new Point(420, 505) };
            btnDelete = new MaterialButton { Text = Strings.Delete, Location = new Point(540, 505) };
            btnAddFile.Click += btnAddFile_Click;
            btnRemoveFile.Click += (s, e) => { if (lstFiles.SelectedIndex >= 0) lstFiles.Items.RemoveAt(lstFiles.SelectedIndex); };
            btnNew.Click += (s, e) => clearFields();
            btnSave.Click += btnSave_Click;
            btnDelete.Click += btnDelete_Click;
            Controls.AddRange(new Control[] { lstReplies, txtTitle, txtMessage, lblFiles, lstFiles, btnAddFile, btnRemoveFile, chkAllAccounts, btnNew, btnSave, btnDelete });
            FormClosed += (s, e) => mainUC.quickRepliesClosed();
        }

        private void loadReplies()
        {
            lstReplies.Items.Clear();
            // Each row provides Id, title, json_string and saveForAllAcc; the message column comes
            // from the parsed JSON.
            foreach (DataRow row in new SqLiteBaseRepository().getAllQuickReplies(profileId).Rows)
            {
                var model = JsonConvert.DeserializeObject<BroadcastTransactionModel>(row["json_string"].ToString());
                // The stored flag "1" shows Yes; any other value shows No.
                var item = new ListViewItem(new[] { row["title"].ToString(), model.message, row["saveForAllAcc"].ToString() == "1" ? Strings.Yes : Strings.No });
                // The DataRow itself is kept in Tag; selection and delete read Id and json_string
                // back from it.
                item.Tag = row;
                lstReplies.Items.Add(item);
            }
        }

        private void clearFields()
        {
            editId = null;
            lstReplies.SelectedItems.Clear();
            txtTitle.Text = txtMessage.Text = "";
            lstFiles.Items.Clear();
            chkAllAccounts.Checked = false;
            // The account choice is editable again, because it is only stored when a reply is
            // inserted.
            chkAllAccounts.Enabled = true;
        }

        private void lstReplies_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstReplies.SelectedItems.Count == 0)
                return;
            DataRow row = (DataRow)lstReplies.SelectedItems[0].Tag;
            // The JSON is parsed again from the row to fill the message text and file list.
            var model = JsonConvert.DeserializeObject<BroadcastTransactionModel>(row["json_string"].ToString());
            editId = row["Id"].ToString();
            txtTitle.Text = row["title"].ToString();
            txtMessage.Text = model.message;
            lstFiles.Items.Clear();
            foreach (BroadcastAtachmentModel file in model.atachments)
                lstFiles.Items.Add(file.filePath, file.atachwithmainmessage);
            // updateReply keeps the stored account choice.
            chkAllAccounts.Checked = row["saveForAllAcc"].ToString() == "1";
            chkAllAccounts.Enabled = false;
        }

        private void btnAddFile_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog { Multiselect = true };
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            foreach (string path in dialog.FileNames)
                lstFiles.Items.Add(path, lstFiles.CheckedItems.Count == 0);
        }

        public void btnSave_Click(object sender, EventArgs e)
        {
            string title = txtTitle.Text.Trim();
            if (title == "")
            {
                Utils.showError(Strings.PleaseEnterTitle);
                return;
            }
            // Either text or at least one file is required. Files alone, or text alone, may be
            // saved.
            if (txtMessage.Text.Trim() == "" && lstFiles.Items.Count == 0)
            {
                Utils.showError(Strings.PleaseEnterMessageOrFile);
                return;
            }
            var model = new BroadcastTransactionModel { message = txtMessage.Text };
            // Every file is stored with its own tick. Since ticks toggle on click, more than one
            // file may carry the message.
            for (int i = 0; i < lstFiles.Items.Count; i++)
            {
                string path = lstFiles.Items[i].ToString();
                model.atachments.Add(new BroadcastAtachmentModel { filePath = path, fileName = Path.GetFileName(path), atachwithmainmessage = lstFiles.GetItemChecked(i) });
            }
            string json = JsonConvert.SerializeObject(model);
            // An insert stores the all-accounts flag as 1 or 0. updateReply receives only the
            // title and JSON, so the flag is not changed.
            if (editId == null)
                new SqLiteBaseRepository().InsertQuickReply(profileId, title, chkAllAccounts.Checked ? 1 : 0, json);
            else
                new SqLiteBaseRepository().updateReply(editId, title, json);
            // The list reloads from storage, and clearing the fields ends any edit.
            loadReplies();
            clearFields();
        }

        public void btnDelete_Click(object sender, EventArgs e)
        {
            if (lstReplies.SelectedItems.Count == 0)
                return;
            // The row's Id column names the reply to delete; the list and fields then reset as
            // after a save.
            new SqLiteBaseRepository().DeleteReply(((DataRow)lstReplies.SelectedItems[0].Tag)["Id"].ToString());
            loadReplies();
            clearFields();
        }
    }
}
