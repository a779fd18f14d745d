/*
 * Tests broadcasts through NewBroadcast, RunBroadcast, CampaignReport, MySchedules and the
 * scheduler timer of MainUC. Compose opens a form with a message and zero delay. Add picks a
 * target kind and adds its recipients; as these tests use it, index 0 adds two numbers, 1 a label,
 * 2 a group's members, 3 a group and 4 an Excel file. RunNow starts sending and waits for the
 * CampaignReport that marks the end of the run, and sends are then read back from Session.Outbox.
 * Each test closes the pop-up forms it opened and then the session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.Models;
using Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace LanviTec.Tests
{
    public class BroadcastTests
    {
        private readonly SqLiteBaseRepository repo;

        public BroadcastTests()
        {
            TestEnv.FreshDb();
            repo = new SqLiteBaseRepository();
        }

        /// <summary>
        /// The first open form of the type, or null when there is none.
        /// </summary>
        private static T Open<T>() => Application.OpenForms.OfType<T>().FirstOrDefault();

        private static void CloseAll()
        {
            // ToList copies the forms first, because closing a form removes it from
            // Application.OpenForms during the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is MyMaterialPopOp).ToList()) f.Close();
        }

        private static NewBroadcast Compose(Session s, string message)
        {
            var nb = new NewBroadcast(s.UC, false, null, null);
            nb.Show();
            nb.txtMessage.Text = message;
            // A zero delay lets the sends follow one another quickly.
            nb.numDelay.Value = 0;
            return nb;
        }

        /// <summary>
        /// Picks a target kind (and its label or group) and adds its recipients.
        /// </summary>
        private static async Task Add(NewBroadcast nb, int kind, string source, int expected)
        {
            // Source items load asynchronously, so it waits for an item whose display text
            // matches. expected is the running total after the add, not the number added: adding 0
            // gives 2, and then Friends brings it to 3.
            nb.cboTarget.SelectedIndex = kind;
            if (source != null)
            {
                await TestEnv.WaitFor(() => nb.cboSource.Items.Cast<object>().Any(i => nb.cboSource.GetItemText(i) == source));
                nb.cboSource.SelectedItem = nb.cboSource.Items.Cast<object>().First(i => nb.cboSource.GetItemText(i) == source);
            }
            nb.btnAdd_Click(null, null);
            await TestEnv.WaitFor(() => nb.lstRecipients.Items.Count == expected);
        }

        private static async Task<RunBroadcast> RunNow(NewBroadcast nb)
        {
            nb.btnRunNow_Click(null, null);
            // The RunBroadcast form is taken as soon as it opens; the wait for CampaignReport
            // marks the end of the run.
            var run = Open<RunBroadcast>();
            await TestEnv.WaitFor(() => Open<CampaignReport>() != null);
            return run;
        }

        private static List<JObject> Sent(string kind = "send") => Session.Outbox().Where(l => (string)l["kind"] == kind).ToList();

        [Fact]
        public void A_campaign_to_two_numbers_and_a_group_reaches_the_outbox_with_markers_replaced()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                // The KEY marker resolves to Hello and RANDOM to a five-digit number, as the regex
                // below requires.
                var nb = Compose(s, "{{ KEY :Hello|Hello}} friend {{ RANDOM }}");
                await Add(nb, 0, null, 2);
                await Add(nb, 3, "Friends", 3);
                var run = await RunNow(nb);
                await TestEnv.WaitFor(() => Sent().Count == 3);
                // Sends follow the recipient list: the two numbers, then the group.
                Assert.Equal(new[] { "15550000002@c.us", "15550000003@c.us", "120363000000000001@g.us" }, Sent().Select(l => (string)l["to"]));
                Assert.All(Sent(), l => Assert.Matches("^Hello friend \\d{5}$", (string)l["body"]));
                // Every number is marked sent, with the Sent status and today's date.
                Assert.All(run.model.numbers, n => Assert.True(n.isSent && n.status == Strings.Sent && n.sentDate > DateTime.Today));
                Assert.True(run.model.groups.Single().isSent);
                Assert.Equal(Strings.Completed, run.lblRunStatus.Text);
                Assert.Equal(Strings.Initialised, run.lblInitStatus.Text);
                CloseAll();
                s.Close();
            });
        }

        [Fact]
        public void A_due_schedule_is_run_by_the_timer_tick_and_stored_completed()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var nb = Compose(s, "Scheduled");
                await Add(nb, 0, null, 2);
                nb.txtName.Text = "Morning";
                nb.dtpSchedule.Value = DateTime.Now.AddMinutes(2);
                nb.btnSchedule_Click(null, null);
                // Scheduling two minutes ahead passes the future check and stores the row as
                // Pending.
                Assert.Equal(Strings.Pending, repo.getSchedulesBySessionId(s.Id).Rows[0]["status"]);

                // due now: the next tick runs it
                Session.Field<List<ScheduleModel>>(s.UC, "schedules")[0].scheduleDatetime = DateTime.Now;
                // A short interval makes the next tick, which runs the now-due schedule, come
                // quickly.
                s.UC.schedulerTimer.Interval = 100;
                await TestEnv.WaitFor(() => repo.getSchedulesBySessionId(s.Id).Rows[0]["status"].ToString() == Strings.Completed);
                Assert.Equal(2, Sent().Count(l => (string)l["body"] == "Scheduled"));
                // The stored campaign JSON is rewritten with each number's sent flag.
                var stored = JsonConvert.DeserializeObject<BroadcastTransactionModel>(repo.getSchedulesBySessionId(s.Id).Rows[0]["camp_json_string"].ToString());
                Assert.All(stored.numbers, n => Assert.True(n.isSent));
                await TestEnv.WaitFor(() => Open<CampaignReport>() != null);
                CloseAll();
                s.Close();
            });
        }

        [Fact]
        public void A_forwarded_selection_reaches_every_recipient()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                // A FWDtoCRM page message opens a NewBroadcast with the selected ids; the second
                // message adds to the same form, so the label shows 2.
                s.Js("chrome.webview.postMessage({type:'FWDtoCRM',selectedIds:['false_15550000002@c.us_M1']})");
                await TestEnv.WaitFor(() => Open<NewBroadcast>() != null);
                var nb = Open<NewBroadcast>();
                s.Js("chrome.webview.postMessage({type:'FWDtoCRM',selectedIds:['false_15550000003@c.us_M2']})");
                await TestEnv.WaitFor(() => nb.lblSelected.Text == Strings.SelectedMessagesToForward + "2");
                nb.numDelay.Value = 0;
                await Add(nb, 0, null, 2);
                await Add(nb, 3, "Friends", 3);
                var run = await RunNow(nb);

                var forwards = Sent("forward");
                // Two messages to three recipients give six forwards, in the selected order for
                // each recipient, and no plain sends.
                Assert.Equal(6, forwards.Count);
                foreach (var to in new[] { "15550000002@c.us", "15550000003@c.us", "120363000000000001@g.us" })
                    Assert.Equal(new[] { "Hello", "Invoice paid" }, forwards.Where(l => (string)l["to"] == to).Select(l => (string)l["body"]));
                Assert.Empty(Sent());
                Assert.Equal(6, run.model.selectedMessages.Count(m => m.status == "Success"));
                CloseAll();
                s.Close();
            });
        }

        [Fact]
        public void Campaigns_without_recipients_or_content_and_bad_schedules_are_refused()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var nb = Compose(s, "");
                // The checks run in order: recipients, then a message or attachment; scheduling
                // also needs a name and a future time.
                Assert.Equal(new[] { Strings.PleaseAddRecipients }, TestEnv.Messages(() => nb.btnRunNow_Click(null, null)));
                await Add(nb, 0, null, 2);
                Assert.Equal(new[] { Strings.PleaseEnterMessageOrAttachment }, TestEnv.Messages(() => nb.btnRunNow_Click(null, null)));
                nb.txtMessage.Text = "Hi";
                Assert.Equal(new[] { Strings.PleaseEnterCampaignName }, TestEnv.Messages(() => nb.btnSchedule_Click(null, null)));
                nb.txtName.Text = "Late";
                nb.dtpSchedule.Value = DateTime.Now.AddMinutes(-1);
                Assert.Equal(new[] { Strings.ScheduleTimeMustBeInFuture }, TestEnv.Messages(() => nb.btnSchedule_Click(null, null)));
                // No refusal stored a schedule or opened a run.
                Assert.Equal(0, repo.getSchedulesBySessionId(s.Id).Rows.Count);
                Assert.Null(Open<RunBroadcast>());
                CloseAll();
                s.Close();
            });
        }

        [Fact]
        public void Labels_group_members_and_excel_numbers_are_targets_and_excel_columns_are_markers()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var nb = Compose(s, "Hi {{Name}}");
                // The label adds 1 recipient, and the group's members bring the total to 4.
                await Add(nb, 1, "New customer", 1);
                await Add(nb, 2, "Customers", 4);
                string xlsx = Path.Combine(Path.GetTempPath(), "broadcast-" + Guid.NewGuid() + ".xlsx");
                using (var p = new ExcelPackage(new FileInfo(xlsx)))
                {
                    var ws = p.Workbook.Worksheets.Add("Numbers");
                    ws.Cells["A1"].Value = "Number"; ws.Cells["B1"].Value = "Name";
                    ws.Cells["A2"].Value = "+1 555 000 0009"; ws.Cells["B2"].Value = "Dan";
                    ws.Cells["A3"].Value = "15550009999"; ws.Cells["B3"].Value = "Nobody";
                    p.Save();
                }
                // Kind 4 reads the sheet's first column as numbers, so "+1 555 000 0009" becomes
                // 15550000009. Its Name column becomes the {{Name}} marker.
                nb.cboTarget.SelectedIndex = 4;
                nb.addExcel(xlsx);
                Assert.Equal(new[] { "15550000002", "15550000001", "15550000003", "15550000004", "15550000009", "15550009999" },
                    nb.lstRecipients.Items.Cast<ListViewItem>().Select(i => i.Text));
                var run = await RunNow(nb);
                // Six recipients but five sends: the last number is not found, so it stays unsent
                // with the NumberNotFound status.
                await TestEnv.WaitFor(() => Sent().Count == 5);
                Assert.Equal("Hi Dan", (string)Sent().Single(l => (string)l["to"] == "15550000009@c.us")["body"]);
                var missing = run.model.numbers.Last();
                Assert.False(missing.isSent);
                Assert.Equal(Strings.NumberNotFound, missing.status);
                CloseAll();
                s.Close();
            });
        }

        [Fact]
        public void Attachments_go_with_the_message_kinds_and_the_caption_rides_on_the_first()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                string dir = Path.Combine(Path.GetTempPath(), "broadcast-" + Guid.NewGuid());
                Directory.CreateDirectory(dir);
                var files = new[] { "photo.png", "voice.ogg", "terms.pdf" }.Select(f => Path.Combine(dir, f)).ToList();
                files.ForEach(f => File.WriteAllBytes(f, new byte[] { 1, 2, 3 }));

                var nb = Compose(s, "See attached");
                await Add(nb, 3, "Friends", 1);
                // Message type 3 sends each attachment with a type taken from its file: png as
                // image, ogg as audio, pdf as document; with chkCaption on, only the first carries
                // the text.
                nb.cboMessageType.SelectedIndex = 3;
                files.ForEach(f => nb.lstAttachments.Items.Add(f));
                nb.chkCaption.Checked = true;
                await RunNow(nb);
                await TestEnv.WaitFor(() => Sent().Count == 3);
                Assert.Equal(new[] { "image", "audio", "document" }, Sent().Select(l => (string)l["type"]));
                Assert.Equal(new[] { "See attached", "", "" }, Sent().Select(l => (string)l["caption"]));
                Assert.Equal("photo.png", (string)Sent()[0]["filename"]);
                CloseAll();

                // a plain message kind sends the text only
                nb = Compose(s, "Text only");
                // A fresh form keeps the default message type, so the attachments are ignored and
                // one chat with the text is sent, making 4 sends in all.
                await Add(nb, 1, "New customer", 1);
                files.ForEach(f => nb.lstAttachments.Items.Add(f));
                await RunNow(nb);
                await TestEnv.WaitFor(() => Sent().Count == 4);
                Assert.Equal("chat", (string)Sent()[3]["type"]);
                Assert.Equal("Text only", (string)Sent()[3]["body"]);
                CloseAll();
                s.Close();
            });
        }

        [Fact]
        public void Schedules_are_listed_edited_reported_deleted_and_missed_ones_offered()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var model = new BroadcastTransactionModel { message = "Later", numbers = { new NumberStatusModel { number = "15550000002" } } };
                repo.InsertSchedule(s.Id, "Later", DateTime.Now.AddHours(1), JsonConvert.SerializeObject(model));
                repo.InsertSchedule(s.Id, "Done", DateTime.Now.AddHours(2), JsonConvert.SerializeObject(model));
                // The second row is marked Completed directly, and scheduleAdded reloads the
                // panel's schedules.
                string doneId = repo.getSchedulesBySessionId(s.Id).Rows[1]["Id"].ToString();
                repo.updatescheduleStatus(doneId, Strings.Completed);
                s.UC.scheduleAdded();

                var ms = new MySchedules(s.UC, Session.Field<List<ScheduleModel>>(s.UC, "schedules"));
                ms.Show();
                // Each list item shows its name with its status in sub-item 2.
                Assert.Equal(new[] { "Later " + Strings.Pending, "Done " + Strings.Completed },
                    ms.lstSchedules.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[2].Text));

                ms.lstSchedules.Items[0].Selected = true;
                // A report is refused for a schedule that is still pending.
                Assert.Equal(new[] { Strings.ReportOnlyForCompleted }, TestEnv.Messages(() => ms.btnReport_Click(null, null)));
                ms.btnEdit_Click(null, null);
                var edit = Open<NewBroadcast>();
                Assert.Equal("Later", edit.txtMessage.Text);
                Assert.Equal("15550000002", edit.lstRecipients.Items[0].Text);
                edit.txtMessage.Text = "Edited";
                // Saving the edit rewrites the same schedule's JSON; the count stays at 2.
                edit.btnSchedule_Click(null, null);
                Assert.Contains("Edited", repo.getSchedulesBySessionId(s.Id).Rows[0]["camp_json_string"].ToString());
                Assert.Equal(2, repo.getSchedulesBySessionId(s.Id).Rows.Count);

                ms.lstSchedules.Items[1].Selected = true;
                // The completed schedule is reported, then the same selection is deleted, leaving
                // only Later.
                ms.btnReport_Click(null, null);
                Assert.NotNull(Open<CampaignReport>());
                ms.btnDelete_Click(null, null);
                Assert.Equal(new[] { "Later" }, ms.lstSchedules.Items.Cast<ListViewItem>().Select(i => i.Text));

                repo.InsertSchedule(s.Id, "Missed", DateTime.Now.AddMinutes(-5), JsonConvert.SerializeObject(model));
                // A pending schedule already past due is announced as missed by scheduleAdded and
                // stored with the Missed status.
                Assert.Contains(TestEnv.Messages(() => s.UC.scheduleAdded()), t => t.Contains(Strings.missedSchedules));
                Assert.Equal(Strings.Missed, repo.getSchedulesBySessionId(s.Id).Rows.Cast<System.Data.DataRow>().Single(r => (string)r["name"] == "Missed")["status"]);
                CloseAll();
                s.Close();
            });
        }
    }
}
