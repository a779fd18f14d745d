/*
 * Campaign composer: recipients by target kind (contacts, a label's chats, a group's members, groups,
 * numbers from an Excel file), the message with its kind and attachments, and message ids selected
 * in the chat to forward. Runs the campaign now or stores it as a schedule; opened with a stored
 * schedule (isEdit) it updates that schedule.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;
using Newtonsoft.Json;
using OfficeOpenXml;
using WASender.Models;

namespace LanviTec
{
    public class NewBroadcast : MyMaterialPopOp
    {
        private readonly MainUC mainUC;
        /// <summary>
        /// True when opened from MySchedules to change a stored schedule. Saving then updates
        /// schedule.Id instead of inserting, and closing skips mainUC.newBroadcastClosed.
        /// </summary>
        private readonly bool isEdit;
        private readonly ScheduleModel schedule;
        /// <summary>
        /// Ids of messages to forward. fillSelectedIds merges new ids into this list without
        /// duplicates.
        /// </summary>
        private List<string> selectedIds = new List<string>();
        public MaterialComboBox cboTarget, cboSource, cboMessageType;
        public MaterialListView lstRecipients, lstAttachments;
        public MaterialMultiLineTextBox2 txtMessage;
        public MaterialCheckbox chkCaption;
        public MaterialLabel lblSelected;
        public NumericUpDown numDelay;
        public MaterialTextBox2 txtName;
        public DateTimePicker dtpSchedule;
        public MaterialButton btnAdd, btnAttach, btnSchedule, btnRunNow;

        public NewBroadcast(MainUC _mainUC, bool _isEdit, ScheduleModel _schedule, List<string> _selectedIds = null)
        {
            mainUC = _mainUC;
            isEdit = _isEdit;
            schedule = _schedule;
            InitializeComponent();
            Utils.fillCombobox(cboTarget, statics.broadCasttargetTypes());
            Utils.fillCombobox(cboMessageType, statics.broadCastMessageTypes());
            cboMessageType.SelectedIndex = 0;
            cboTarget.SelectedIndex = 0;
            // The default time is five minutes ahead, so an unchanged picker passes the
            // future-time check in btnSchedule_Click.
            dtpSchedule.Value = DateTime.Now.AddMinutes(5);
            if (schedule != null)
            {
                BroadcastTransactionModel model = schedule.broadcastTransactionModel;
                // Recipients are restored with their stored models as Tag. buildModel then writes
                // them back unchanged, including any Excel parameters on the numbers.
                model.numbers.ForEach(n => addRecipient(n.number, n.name, n));
                model.groups.ForEach(g => addRecipient(g.GroupName, Strings.Groups, g));
                txtMessage.Text = model.message;
                Utils.setCboSelectedItem(cboMessageType, new ComboboxItem("", model.messageType));
                model.atachments.ForEach(a => lstAttachments.Items.Add(a.filePath));
                // The caption flag is one checkbox here. buildModel applies it again only to the
                // first attachment.
                chkCaption.Checked = model.atachments.Any(a => a.atachwithmainmessage);
                numDelay.Value = model.delaySeconds;
                txtName.Text = schedule.name;
                dtpSchedule.Value = schedule.scheduleDatetime;
                // When a schedule is given, the stored ids replace the ids passed by the caller.
                _selectedIds = model.selectedIds;
            }
            fillSelectedIds(_selectedIds);
        }

        public void fillSelectedIds(List<string> ids)
        {
            // A null list counts as empty. Example: current {a, b} merged with {b, c} gives {a, b,
            // c}, and the label shows 3.
            selectedIds = selectedIds.Union(ids ?? new List<string>()).ToList();
            lblSelected.Text = Strings.SelectedMessagesToForward + selectedIds.Count;
        }

        private void addRecipient(string text, string name, object model)
        {
            // Duplicates are found by the first column's text only. A number or group name already
            // listed is skipped, even if it came from a different source.
            if (lstRecipients.Items.Cast<ListViewItem>().Any(i => i.Text == text)) return;
            lstRecipients.Items.Add(new ListViewItem(new[] { text, name ?? "" }) { Tag = model });
        }

        private void addNumber(string number, string name, List<ParameterModel> parameters = null)
        {
            addRecipient(number, name, new NumberStatusModel { number = number, name = name, parameters = parameters });
        }

        private async void cboTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The target Ids are 1 contacts, 2 a label's chats, 3 a group's members, 4 groups and
            // 5 an Excel file. Only kinds 2 to 4 need a second choice in cboSource.
            int kind = Utils.getSelectedComboboxItem(cboTarget).Id;
            cboSource.Items.Clear();
            cboSource.Visible = kind >= 2 && kind <= 4;
            if (kind == 2)
            {
                cboSource.DisplayMember = "name";
                // Null labels are filtered out before being added as items. DisplayMember is set
                // first so the items show their name property.
                cboSource.Items.AddRange((await mainUC.getAllLabels()).Where(l => l != null).ToArray());
            }
            else if (kind == 3 || kind == 4)
            {
                cboSource.DisplayMember = "GroupName";
                cboSource.Items.AddRange((await WPPHelper.getMyGroups(mainUC.wv)).ToArray());
            }
            // The first source is preselected so Add works without another click.
            if (cboSource.Items.Count > 0) cboSource.SelectedIndex = 0;
        }

        public async void btnAdd_Click(object sender, EventArgs e)
        {
            // Each branch uses the same Ids as cboTarget_SelectedIndexChanged. Kinds 2 to 4 do
            // nothing when no source is selected.
            int kind = Utils.getSelectedComboboxItem(cboTarget).Id;
            if (kind == 1)
            {
                (await WPPHelper.getMyContacts(mainUC.wv)).Where(c => c != null).ToList().ForEach(c => addNumber(c.number, c.name));
            }
            else if (kind == 2 && cboSource.SelectedItem != null)
            {
                (await WPPHelper.getAlChatsWithLabel(mainUC.wv, ((LableModel)cboSource.SelectedItem).name)).ForEach(c => addNumber(c.number, c.name));
            }
            else if (kind == 3 && cboSource.SelectedItem != null)
            {
                var group = (WAPI_GroupModel)cboSource.SelectedItem;
                (await WPPHelper.GetGroupMembers(group, mainUC.wv)).ForEach(n => addNumber(n, group.GroupName));
            }
            else if (kind == 4 && cboSource.SelectedItem != null)
            {
                var group = (WAPI_GroupModel)cboSource.SelectedItem;
                // The group is added as a new WAPI_GroupModel carrying only GroupId and GroupName.
                // buildModel sends it to the groups list by its type.
                addRecipient(group.GroupName, Strings.Groups, new WAPI_GroupModel { GroupId = group.GroupId, GroupName = group.GroupName });
            }
            else if (kind == 5)
            {
                var dialog = new OpenFileDialog { Filter = "Excel Files (*.xlsx)|*.xlsx" };
                if (dialog.ShowDialog() == DialogResult.OK) addExcel(dialog.FileName);
            }
        }

        /// <summary>
        /// Numbers from the first column; with a header row, the other columns become key markers
        /// named by their headers (for example {{Name}}).
        /// </summary>
        public void addExcel(string path)
        {
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var sheet = package.Workbook.Worksheets[1];
                // A sheet with no cells has a null Dimension, and then the loop does not run.
                for (int row = 1; sheet.Dimension != null && row <= sheet.Dimension.End.Row; row++)
                {
                    string number = Utils.sanitizeNumber(sheet.Cells[row, 1].Text);
                    // A row is skipped when its sanitized first cell is empty or has any
                    // non-digit. This is how a header such as "Number" is passed over.
                    if (number == "" || !number.All(char.IsDigit)) continue;
                    var parameters = new List<ParameterModel>();
                    // Parameter names always come from row 1. For a header "Number | City" and a
                    // row "123456 | Rome", the number gets the parameter City = Rome.
                    for (int col = 2; col <= sheet.Dimension.End.Column; col++)
                        parameters.Add(new ParameterModel { ParameterName = sheet.Cells[1, col].Text, ParameterValue = sheet.Cells[row, col].Text });
                    addNumber(number, "", parameters);
                }
            }
        }

        /// <summary>
        /// The campaign as composed, or null after a refusal.
        /// </summary>
        private BroadcastTransactionModel buildModel()
        {
            // An empty id list is stored as null, which the message check below relies on.
            var model = new BroadcastTransactionModel
            {
                message = txtMessage.Text,
                messageType = Utils.getSelectedComboboxItem(cboMessageType).Id,
                delaySeconds = (int)numDelay.Value,
                selectedIds = selectedIds.Count > 0 ? selectedIds : null
            };
            foreach (ListViewItem item in lstRecipients.Items)
            {
                // The Tag's type decides the side. A group model goes to groups, and any other Tag
                // is cast to a number.
                if (item.Tag is WAPI_GroupModel) model.groups.Add((WAPI_GroupModel)item.Tag);
                else model.numbers.Add((NumberStatusModel)item.Tag);
            }
            // Attachments are collected only for message types whose Id is above 1. For other
            // types, any listed files are left out of the model.
            if (model.messageType > 1)
            {
                foreach (ListViewItem item in lstAttachments.Items)
                    model.atachments.Add(new BroadcastAtachmentModel { filePath = item.Text, fileName = Path.GetFileName(item.Text), atachwithmainmessage = chkCaption.Checked && item.Index == 0 });
            }
            if (model.numbers.Count + model.groups.Count == 0)
            {
                Utils.showError(Strings.PleaseAddRecipients);
                return null;
            }
            // The text may be blank if there is at least one attachment or message id to forward.
            if (model.message.Trim() == "" && model.atachments.Count == 0 && model.selectedIds == null)
            {
                Utils.showError(Strings.PleaseEnterMessageOrAttachment);
                return null;
            }
            return model;
        }

        public void btnRunNow_Click(object sender, EventArgs e)
        {
            var model = buildModel();
            if (model == null) return;
            // RunBroadcast takes over the campaign, and this form closes at once.
            new RunBroadcast(model, mainUC, null, false).Show();
            Close();
        }

        public void btnSchedule_Click(object sender, EventArgs e)
        {
            var model = buildModel();
            if (model == null) return;
            // A campaign name is required only for scheduling; Run now does not ask for one.
            if (txtName.Text.Trim() == "")
            {
                Utils.showError(Strings.PleaseEnterCampaignName);
                return;
            }
            // The seconds are subtracted, so 10:15:42 becomes 10:15. The future check then
            // compares from the start of that minute.
            DateTime when = dtpSchedule.Value.AddSeconds(-dtpSchedule.Value.Second);
            if (when <= DateTime.Now)
            {
                Utils.showError(Strings.ScheduleTimeMustBeInFuture);
                return;
            }
            // The whole campaign is stored as JSON beside the name and time. Editing reads it back
            // through schedule.broadcastTransactionModel.
            string json = JsonConvert.SerializeObject(model);
            if (isEdit) new SqLiteBaseRepository().UpdateSchedule(schedule.Id, mainUC.ProfileId, txtName.Text.Trim(), when, json);
            else new SqLiteBaseRepository().InsertSchedule(mainUC.ProfileId, txtName.Text.Trim(), when, json);
            // MainUC reloads its schedules so the new or changed time takes effect.
            mainUC.scheduleAdded();
            Close();
        }

        private void InitializeComponent()
        {
            Text = Strings.Broadcast + " - " + mainUC.sessionName;
            ClientSize = new Size(560, 640);
            cboTarget = new MaterialComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 12), Width = 200 };
            cboSource = new MaterialComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(220, 12), Width = 220 };
            btnAdd = new MaterialButton { Text = Strings.Add, Location = new Point(448, 10), Width = 100 };
            lstRecipients = new MaterialListView { Location = new Point(12, 48), Size = new Size(536, 150) };
            lstRecipients.Columns.Add(Strings.Number, 260);
            lstRecipients.Columns.Add(Strings.Name, 250);
            txtMessage = new MaterialMultiLineTextBox2 { Hint = Strings.Message, Location = new Point(12, 208), Size = new Size(536, 120) };
            cboMessageType = new MaterialComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 338), Width = 200 };
            btnAttach = new MaterialButton { Text = Strings.AttachFile, Location = new Point(220, 336), Width = 120 };
            chkCaption = new MaterialCheckbox { Text = Strings.SendMessageAsCaption, Location = new Point(12, 370), AutoSize = true };
            lstAttachments = new MaterialListView { Location = new Point(12, 400), Size = new Size(536, 80) };
            lstAttachments.Columns.Add(Strings.AttachFile, 510);
            lblSelected = new MaterialLabel { Location = new Point(12, 490), AutoSize = true };
            var lblDelay = new MaterialLabel { Text = Strings.DelaySeconds, Location = new Point(12, 520), AutoSize = true };
            numDelay = new NumericUpDown { Location = new Point(300, 518), Width = 80, Maximum = 3600, Value = 5 };
            txtName = new MaterialTextBox2 { Hint = Strings.CampaignName, Location = new Point(12, 556), Width = 200 };
            dtpSchedule = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Location = new Point(220, 556), Width = 160 };
            btnSchedule = new MaterialButton { Text = Strings.Schedule, Location = new Point(12, 596), Width = 120 };
            btnRunNow = new MaterialButton { Text = Strings.RunNow, Location = new Point(428, 596), Width = 120 };
            cboTarget.SelectedIndexChanged += cboTarget_SelectedIndexChanged;
            cboMessageType.SelectedIndexChanged += (s, e) => btnAttach.Enabled = lstAttachments.Enabled = chkCaption.Enabled = cboMessageType.SelectedIndex > 0;
            btnAdd.Click += btnAdd_Click;
            btnAttach.Click += (s, e) => Utils.selectFileForMessage(lstAttachments);
            lstRecipients.KeyDown += (s, e) => Utils.removeListViewItem(e, lstRecipients);
            lstAttachments.KeyDown += (s, e) => Utils.removeListViewItem(e, lstAttachments);
            btnSchedule.Click += btnSchedule_Click;
            btnRunNow.Click += btnRunNow_Click;
            FormClosed += (s, e) => { if (!isEdit) mainUC.newBroadcastClosed(); };
            Controls.AddRange(new Control[] { cboTarget, cboSource, btnAdd, lstRecipients, txtMessage, cboMessageType, btnAttach, chkCaption,
                lstAttachments, lblSelected, lblDelay, numDelay, txtName, dtpSchedule, btnSchedule, btnRunNow });
        }
    }
}
