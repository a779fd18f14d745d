/*
 * The account's chat reminders: name, chat, text, date and time, status. A reminder is added, edited
 * (rescheduled as Pending) or deleted; MainUC's timer opens its chat when it is due.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    /// <summary>
    /// A popup tied to one MainUC: the list shows the stored reminders, and the fields below edit
    /// either the selected reminder or a new one. Every save or delete goes to
    /// SqLiteBaseRepository, then remindersChanged reloads everything from storage.
    /// </summary>
    public class MyReminders : MyMaterialPopOp
    {
        private readonly MainUC mainUC;
        /// <summary>
        /// Id of the reminder being edited. Null means the next save inserts a new row. Selecting a
        /// row sets it, and clearFields resets it.
        /// </summary>
        private string editId;
        public MaterialListView lstReminders;
        public MaterialTextBox2 txtName, txtChat, txtText;
        public DateTimePicker dtpWhen;
        public MaterialButton btnNew, btnSave, btnDelete;

        public MyReminders(MainUC _mainUC, List<ReminderModel> reminders)
        {
            mainUC = _mainUC;
            InitializeComponent();
            // A null list makes the form load the account's reminders itself through
            // Utils.checkReminders.
            fillList(reminders ?? Utils.checkReminders(mainUC.ProfileId));
            clearFields();
        }

        private void InitializeComponent()
        {
            Text = Strings.Reminders + " - " + mainUC.sessionName;
            ClientSize = new Size(720, 470);
            lstReminders = new MaterialListView { Location = new Point(12, 70), Size = new Size(696, 200), MultiSelect = false, HideSelection = false };
            foreach (string c in new[] { Strings.Name, Strings.ChatNumber, Strings.ReminderText, Strings.DateAndTime, Strings.Status })
                lstReminders.Columns.Add(c, 135);
            lstReminders.SelectedIndexChanged += lstReminders_SelectedIndexChanged;
            txtName = new MaterialTextBox2 { Hint = Strings.Name, Location = new Point(12, 280), Width = 340 };
            txtChat = new MaterialTextBox2 { Hint = Strings.ChatNumber, Location = new Point(368, 280), Width = 340 };
            txtText = new MaterialTextBox2 { Hint = Strings.ReminderText, Location = new Point(12, 330), Width = 520 };
            dtpWhen = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Location = new Point(548, 340), Width = 160 };
            btnNew = new MaterialButton { Text = Strings.New, Location = new Point(12, 410) };
            btnSave = new MaterialButton { Text = Strings.Save, Location = new Point(130, 410) };
            btnDelete = new MaterialButton { Text = Strings.Delete, Location = new Point(248, 410) };
            btnNew.Click += (s, e) => clearFields();
            btnSave.Click += btnSave_Click;
            btnDelete.Click += btnDelete_Click;
            Controls.AddRange(new Control[] { lstReminders, txtName, txtChat, txtText, dtpWhen, btnNew, btnSave, btnDelete });
            FormClosed += (s, e) => mainUC.myRemindersClosed();
        }

        private void fillList(List<ReminderModel> reminders)
        {
            lstReminders.Items.Clear();
            foreach (ReminderModel r in reminders)
            {
                var item = new ListViewItem(new[] { r.name, r.ReminderforID, r.ReminderforText, r.reminderDatetime.ToString("yyyy-MM-dd HH:mm"), r.status });
                // The model is kept in Tag so that selecting and deleting read it back without
                // another query.
                item.Tag = r;
                lstReminders.Items.Add(item);
            }
        }

        private void clearFields()
        {
            editId = null;
            // editId is cleared before the selection is. When nothing is selected, the selection
            // handler returns early, so it cannot restore the old id.
            lstReminders.SelectedItems.Clear();
            txtName.Text = txtChat.Text = txtText.Text = "";
            // The default time is one hour ahead, so an untouched picker passes the future-time
            // check in btnSave_Click.
            dtpWhen.Value = DateTime.Now.AddHours(1);
        }

        private void lstReminders_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstReminders.SelectedItems.Count == 0)
                return;
            ReminderModel r = (ReminderModel)lstReminders.SelectedItems[0].Tag;
            editId = r.Id;
            txtName.Text = r.name;
            txtChat.Text = r.ReminderforID;
            txtText.Text = r.ReminderforText;
            dtpWhen.Value = r.reminderDatetime;
        }

        public void btnSave_Click(object sender, EventArgs e)
        {
            DateTime v = dtpWhen.Value;
            // Stored to the minute: a time within the current minute would already count as missed.
            DateTime when = new DateTime(v.Year, v.Month, v.Day, v.Hour, v.Minute, 0);
            if (txtChat.Text.Trim() == "")
            {
                Utils.showError(Strings.PleaseEnterReminderChat);
                return;
            }
            // The check runs after truncation. At 14:37:20, a picker value of 14:37:50 becomes
            // 14:37:00 and is refused.
            if (when <= DateTime.Now)
            {
                Utils.showError(Strings.ReminderTimeIsPast);
                return;
            }
            // Id stays null for a new reminder. Date and time are stored as separate fields taken
            // from the truncated value. Status is set to Pending on both insert and update.
            var reminder = new ReminderModel
            {
                Id = editId, name = txtName.Text.Trim(), SessionId = mainUC.ProfileId, ReminderforID = txtChat.Text.Trim(),
                ReminderforText = txtText.Text.Trim(), day = when.Day, month = when.Month, year = when.Year,
                hour = when.Hour, minute = when.Minute, status = Strings.Pending
            };
            if (editId == null)
                new SqLiteBaseRepository().InsertReminder(reminder);
            else
                new SqLiteBaseRepository().UpdateReminder(reminder);
            remindersChanged();
        }

        public void btnDelete_Click(object sender, EventArgs e)
        {
            if (lstReminders.SelectedItems.Count == 0)
                return;
            new SqLiteBaseRepository().DeleteReminder(((ReminderModel)lstReminders.SelectedItems[0].Tag).Id);
            remindersChanged();
        }

        private void remindersChanged()
        {
            // MainUC is notified before the list reloads from storage. Clearing the fields
            // afterwards also drops any edit in progress.
            mainUC.checkedReminders();
            fillList(Utils.checkReminders(mainUC.ProfileId));
            clearFields();
        }
    }
}
