/*
 * UI tests for the reminders form and quick replies. They cover validation, editing, deleting, a
 * due reminder opening its chat, missed reminders found at start, and a quick-reply button
 * injected into an open chat that sends its file. State is checked in the SQLite repository, in
 * the web client through `s.Js`, and in the client outbox. Time-based paths are triggered by
 * changing the in-memory due time and shortening the session's scheduler timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.Alerts;
using LanviTec.Models;
using Models;
using Newtonsoft.Json;
using Xunit;

namespace LanviTec.Tests
{
    public class RemindersQuickRepliesTests
    {
        private readonly SqLiteBaseRepository repo;

        public RemindersQuickRepliesTests()
        {
            TestEnv.FreshDb();
            repo = new SqLiteBaseRepository();
        }

        private static MyReminders OpenReminders(Session s) =>
            new MyReminders(s.UC, Session.Field<List<ReminderModel>>(s.UC, "reminders"));

        [Fact]
        public void A_due_reminder_opens_its_chat_and_is_stored_completed()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = OpenReminders(s);
                w.Show();
                w.txtName.Text = "Call Alice";
                w.txtChat.Text = "15550000002";
                w.txtText.Text = "About the order";
                // Two minutes ahead is far enough in the future for the save to be accepted as
                // pending.
                w.dtpWhen.Value = DateTime.Now.AddMinutes(2);
                w.btnSave_Click(null, null);
                // Sub-item 4 of the list row holds the reminder status.
                Assert.Equal(Strings.Pending, w.lstReminders.Items.Cast<ListViewItem>().Single().SubItems[4].Text);

                Assert.NotEqual("\"15550000002@c.us\"", s.Js("__account.activeChat"));
                // The clock reaches the reminder; the timer ticks at once.
                Session.Field<List<ReminderModel>>(s.UC, "reminders").Single().reminderDatetime = DateTime.Now;
                s.UC.schedulerTimer.Interval = 100;
                // A fired reminder is stored as Completed in the database and makes its chat the
                // client's active chat.
                await TestEnv.WaitFor(() => repo.getReminderBySessionId(s.Id).Rows[0]["status"].ToString() == Strings.Completed);
                Assert.Equal("\"15550000002@c.us\"", s.Js("__account.activeChat"));
                // (with the 100 ms test interval a second tick may come before the first is done)
                var alerts = Application.OpenForms.OfType<Alert>().ToList();
                // At least one open alert must show the reminder text; every alert is closed so
                // none outlives the test.
                Assert.Contains(alerts, a => a.Controls[0].Text.Contains("About the order"));
                alerts.ForEach(a => a.Close());
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void Reminders_are_edited_deleted_refused_and_missed_ones_offered()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = OpenReminders(s);
                w.Show();
                w.dtpWhen.Value = DateTime.Now.AddHours(2);
                // Checks run in order: a missing chat is refused first, then a past time, and
                // neither stores a row.
                Assert.Equal(new[] { Strings.PleaseEnterReminderChat }, TestEnv.Messages(() => w.btnSave_Click(null, null)));
                w.txtChat.Text = "15550000002";
                w.dtpWhen.Value = DateTime.Now.AddMinutes(-5);
                Assert.Equal(new[] { Strings.ReminderTimeIsPast }, TestEnv.Messages(() => w.btnSave_Click(null, null)));
                Assert.Equal(0, repo.getReminderBySessionId(s.Id).Rows.Count);

                w.txtText.Text = "First";
                w.dtpWhen.Value = DateTime.Now.AddHours(2);
                w.btnSave_Click(null, null);
                // Selecting a row loads it into the fields; saving again updates that reminder
                // instead of adding a second one.
                w.lstReminders.Items[0].Selected = true;
                Assert.Equal("First", w.txtText.Text);
                w.txtText.Text = "Second";
                w.btnSave_Click(null, null);
                var row = repo.getReminderBySessionId(s.Id).Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal("Second", row["ReminderforText"].ToString());
                w.lstReminders.Items[0].Selected = true;
                w.btnDelete_Click(null, null);
                Assert.Equal(0, repo.getReminderBySessionId(s.Id).Rows.Count);
                Assert.Empty(w.lstReminders.Items);

                // Missed while the program was closed: offered when the reminders are checked at start.
                var past = DateTime.Now.AddHours(-1);
                // A reminder already past is stored directly, as if it were missed while the
                // program was closed.
                repo.InsertReminder(new ReminderModel { name = "Late", SessionId = s.Id, ReminderforID = "15550000002", day = past.Day, month = past.Month, year = past.Year, hour = past.Hour, minute = past.Minute });
                // checkedReminders shows a single message naming missed reminders and marks the
                // stored row Missed.
                var texts = TestEnv.Messages(() => s.UC.checkedReminders());
                Assert.Contains(Strings.missedReminders, texts.Single());
                Assert.Equal(Strings.Missed, repo.getReminderBySessionId(s.Id).Rows[0]["status"].ToString());
                foreach (var f in Application.OpenForms.OfType<MyReminders>().ToList()) f.Close();
                await Task.Delay(1000); // the panel's reload after a message box settles
                s.Close();
            });
        }

        [Fact]
        public void A_saved_quick_reply_clicked_in_an_open_chat_reaches_the_outbox_with_its_file()
        {
            // A real file is needed because the send entry must carry its file name.
            string file = Path.Combine(Path.GetTempPath(), "qr-prices.txt");
            File.WriteAllText(file, "price list");
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var q = new QuickReplies(s.Id, s.UC);
                q.Show();
                q.txtTitle.Text = "Prices";
                q.txtMessage.Text = "Here are our prices";
                q.lstFiles.Items.Add(file, true);
                q.btnSave_Click(null, null);
                // The stored Id names the injected button, `reply_btn_<Id>`.
                string id = repo.getAllQuickReplies(s.Id).Rows[0]["Id"].ToString();

                s.Js("__openChat('15550000002@c.us')");
                string count = "document.querySelectorAll('#reply_btn_" + id + "').length";
                await TestEnv.WaitFor(() => s.Js(count) == "1");
                // Opening the same chat a second time and waiting must not add a second button or
                // a second LanviTec_weard_1 element.
                s.Js("__openChat('15550000002@c.us')");
                await Task.Delay(1500);
                Assert.Equal("1", s.Js(count));
                Assert.Equal("1", s.Js("document.querySelectorAll('.LanviTec_weard_1').length"));

                s.Js("document.getElementById('reply_btn_" + id + "').click()");
                await TestEnv.WaitFor(() => Session.Outbox().Any(l => (string)l["kind"] == "send"));
                // The extra wait lets any duplicate send arrive, so Single() below would catch it.
                await Task.Delay(1000);
                var sent = Session.Outbox().Single(l => (string)l["kind"] == "send");
                // The reply goes to the open chat with the file attached and the message as its
                // caption.
                Assert.Equal("15550000002@c.us", (string)sent["to"]);
                Assert.Equal("qr-prices.txt", (string)sent["filename"]);
                Assert.Equal("Here are our prices", (string)sent["caption"]);
                q.Close();
                s.Close();
            });
        }

        [Fact]
        public void Quick_replies_are_edited_deleted_shared_and_bad_ones_refused()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var q = new QuickReplies(s.Id, s.UC);
                q.Show();
                q.txtMessage.Text = "Hi";
                // A missing title is refused, then a blank message with no files; neither stores a
                // row.
                Assert.Equal(new[] { Strings.PleaseEnterTitle }, TestEnv.Messages(() => q.btnSave_Click(null, null)));
                q.txtTitle.Text = "Greeting";
                q.txtMessage.Text = " ";
                Assert.Equal(new[] { Strings.PleaseEnterMessageOrFile }, TestEnv.Messages(() => q.btnSave_Click(null, null)));
                Assert.Equal(0, repo.getAllQuickReplies(s.Id).Rows.Count);

                q.txtMessage.Text = "Hi";
                // With "all accounts" ticked, the reply is also returned for any other account id.
                q.chkAllAccounts.Checked = true;
                q.btnSave_Click(null, null);
                Assert.Equal(1, repo.getAllQuickReplies("another-account").Rows.Count);
                q.lstReplies.Items[0].Selected = true;
                Assert.Equal("Hi", q.txtMessage.Text);
                q.txtMessage.Text = "Hello";
                // Saving a selected reply rewrites its stored JSON rather than adding a row.
                q.btnSave_Click(null, null);
                var row = repo.getAllQuickReplies(s.Id).Rows[0];
                Assert.Equal("Hello", JsonConvert.DeserializeObject<BroadcastTransactionModel>(row["json_string"].ToString()).message);
                q.lstReplies.Items[0].Selected = true;
                q.btnDelete_Click(null, null);
                Assert.Equal(0, repo.getAllQuickReplies(s.Id).Rows.Count);
                // Gives the form's refresh after the delete time to finish before the windows
                // close.
                await Task.Delay(1000);
                q.Close();
                s.Close();
            });
        }
    }
}
