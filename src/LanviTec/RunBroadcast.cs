/*
 * Runs a campaign as soon as it is shown: to each number and each group it sends the message (key
 * markers replaced per recipient) and the attachments as the quick replies send them, then forwards
 * the selected messages, waiting the campaign's delay between recipients. Start, pause and stop act
 * on the run; at the end the report opens, and a scheduled run is stored Completed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;
using WASender.enums;
using WASender.Models;

namespace LanviTec
{
    /// <summary>
    /// A popup form that runs one campaign. Its list rows are the numbers followed by the groups,
    /// and run() writes each result back into the row with the same index. That is why both the
    /// constructor and run() must walk the recipients in this order.
    /// </summary>
    public class RunBroadcast : MyMaterialPopOp
    {
        public BroadcastTransactionModel model;
        private readonly MainUC mainUC;
        /// <summary>
        /// scheduleName is looked up only when a schedule id is given. It stays null for a direct
        /// run, and also when no schedule row has that Id.
        /// </summary>
        private readonly string scheduleId, scheduleName;
        /// <summary>
        /// The run loop and the three button handlers share this field. The loop reads it at each
        /// step, so a button takes effect at the loop's next check rather than during a send.
        /// </summary>
        private CampaignStatusEnum campaignStatus = CampaignStatusEnum.NotStarted;
        public MaterialLabel lblInitStatus, lblRunStatus;
        public MaterialListView lstStatus;
        public MaterialButton btnStart, btnPause, btnStop;

        public RunBroadcast(BroadcastTransactionModel _model, MainUC _mainUC, string _scheduleId, bool isTest)
        {
            model = _model;
            mainUC = _mainUC;
            scheduleId = _scheduleId;
            if (scheduleId != null)
            {
                // Matches on the Id column as text, and FirstOrDefault returns null if there is no
                // match. Only the session's schedules from mainUC.ProfileId are searched.
                scheduleName = new SqLiteBaseRepository().getSchedulesBySessionId(mainUC.ProfileId).Rows.Cast<DataRow>()
                    .Where(r => r["Id"].ToString() == scheduleId).Select(r => r["name"].ToString()).FirstOrDefault();
            }
            InitializeComponent();
            // The numbers are added first and the groups after them. run() depends on this order
            // to map index i to a list row.
            model.numbers.ForEach(n => lstStatus.Items.Add(new ListViewItem(new[] { n.number, "" })));
            model.groups.ForEach(g => lstStatus.Items.Add(new ListViewItem(new[] { g.GroupName, "" })));
            Utils.ChangeInitStatus(InitStatusEnum.NotInitialised, lblInitStatus);
            Utils.ChangeCampStatus(campaignStatus, lblRunStatus);
            // Hooking Shown to the start handler makes the campaign begin as soon as the form
            // appears. This works because the status is still NotStarted at that point.
            Shown += btnStart_Click;
            // Closing the form sets Stopped, so the loop breaks at its next check instead of
            // sending to the remaining recipients.
            FormClosing += (s, e) => campaignStatus = CampaignStatusEnum.Stopped;
        }

        /// <summary>
        /// Start resumes a paused run and starts a fresh run only from NotStarted. A click while
        /// the run is Running, Stopped or Completed does nothing, so a second loop can never start.
        /// </summary>
        public void btnStart_Click(object sender, EventArgs e)
        {
            if (campaignStatus == CampaignStatusEnum.Paused) setStatus(CampaignStatusEnum.Running);
            else if (campaignStatus == CampaignStatusEnum.NotStarted) run();
        }

        public void btnPause_Click(object sender, EventArgs e)
        {
            // Pause is also accepted during the wait between recipients (PausedDelaysettings). The
            // held status then keeps the loop from resuming when that wait ends.
            if (campaignStatus == CampaignStatusEnum.Running || campaignStatus == CampaignStatusEnum.PausedDelaysettings) setStatus(CampaignStatusEnum.Paused);
        }

        public void btnStop_Click(object sender, EventArgs e)
        {
            // Stop is ignored once the run is Completed, so a finished run never shows as Stopped.
            if (campaignStatus != CampaignStatusEnum.Completed) setStatus(CampaignStatusEnum.Stopped);
        }

        private void setStatus(CampaignStatusEnum status)
        {
            campaignStatus = status;
            Utils.ChangeCampStatus(status, lblRunStatus);
        }

        private async void run()
        {
            setStatus(CampaignStatusEnum.Running);
            Utils.ChangeInitStatus(InitStatusEnum.Initialising, lblInitStatus);
            await WPPHelper.isListReady(mainUC.wv);
            Utils.ChangeInitStatus(InitStatusEnum.Initialised, lblInitStatus);
            int total = model.numbers.Count + model.groups.Count;
            // Before each recipient the loop polls every 200 ms while the status is Paused. It
            // continues when Start sets Running, or breaks when Stop or closing the form sets
            // Stopped.
            for (int i = 0; i < total; i++)
            {
                while (campaignStatus == CampaignStatusEnum.Paused) await Task.Delay(200);
                if (campaignStatus == CampaignStatusEnum.Stopped) break;
                // Indexes past the numbers belong to groups. For example, with 3 numbers and 2
                // groups, i = 3 gives groups[0] and i = 4 gives groups[1].
                bool isGroup = i >= model.numbers.Count;
                NumberStatusModel number = isGroup ? null : model.numbers[i];
                WAPI_GroupModel group = isGroup ? model.groups[i - model.numbers.Count] : null;
                string status;
                try
                {
                    status = isGroup ? await send(group.GroupId, null, true) : await send(number.number, number.parameters, false);
                }
                catch (Exception ex)
                {
                    // Any exception becomes that recipient's status text. The loop then moves on
                    // to the next recipient instead of ending the run.
                    status = ex.Message;
                }
                // isSent is true only when the status equals Strings.Sent. A not-found number or
                // any exception message therefore counts as a failure, and the send time is
                // recorded either way.
                if (isGroup) { group.isSent = status == Strings.Sent; group.status = status; group.sentDate = DateTime.Now; }
                else { number.isSent = status == Strings.Sent; number.status = status; number.sentDate = DateTime.Now; }
                // The form may have been closed during the awaits, so the list is updated only
                // while it still exists.
                if (!IsDisposed) lstStatus.Items[i].SubItems[1].Text = status;
                // The delay is skipped after the last recipient, and also when the user paused or
                // stopped during the send.
                if (i < total - 1 && campaignStatus == CampaignStatusEnum.Running)
                {
                    setStatus(CampaignStatusEnum.PausedDelaysettings);
                    // delaySeconds is converted to milliseconds; for example, 5 waits 5000 ms.
                    await Task.Delay(model.delaySeconds * 1000);
                    // The run returns to Running only if no Pause or Stop came in during the wait.
                    if (campaignStatus == CampaignStatusEnum.PausedDelaysettings) setStatus(CampaignStatusEnum.Running);
                }
            }
            // A stopped run keeps the Stopped status, but it still reaches the schedule update and
            // the report below.
            if (campaignStatus != CampaignStatusEnum.Stopped) setStatus(CampaignStatusEnum.Completed);
            if (scheduleId != null) mainUC.ScheduleCompleted(scheduleId, model);
            new CampaignReport(model, scheduleName).Show();
        }

        /// <summary>
        /// Sends the campaign to one number or group and answers its status.
        /// </summary>
        private async Task<string> send(string to, List<ParameterModel> parameters, bool isGroup)
        {
            if (!isGroup && await WPPHelper.validateNumberInt(mainUC.wv, to) == 0) return Strings.NumberNotFound;
            // A null message is treated as empty. Key markers are then replaced from this
            // recipient's parameters; groups pass null parameters.
            string text = Utils.ReplaceKeyMarker(model.message ?? "", parameters);
            foreach (BroadcastAtachmentModel file in model.atachments)
            {
                string ext = Path.GetExtension(file.filePath);
                // Each file is read whole and sent as a base64 data URI. Files with the .mp4
                // extension are always labelled video/mp4, whatever the MIME mapping would return.
                string data = "data:" + (ext == ".mp4" ? "video/mp4" : MimeMapping.GetMimeMapping(file.filePath)) + ";base64," + Convert.ToBase64String(File.ReadAllBytes(file.filePath));
                // For .ogg files, a generic octet-stream label is relabelled as audio/mp3 before
                // sending.
                if (ext == ".ogg") data = data.Replace("data:application/octet-stream;", "data:audio/mp3;");
                // Only files with atachwithmainmessage set carry the text as their caption; all
                // other files go out with an empty caption.
                string caption = file.atachwithmainmessage ? text : "";
                if (isGroup) await WPPHelper.SendVideoAsyncGroup(mainUC.wv, to, data, caption, Path.GetFileName(file.filePath));
                else await mainUC.sendSendVideo(to, data, caption, 0, Path.GetFileName(file.filePath));
                await Task.Delay(500);
            }
            // The text is sent on its own only when it is not blank and no attachment has already
            // carried it as a caption. This keeps the recipient from receiving it twice.
            if (text.Trim() != "" && !model.atachments.Any(a => a.atachwithmainmessage))
            {
                if (isGroup) await mainUC.sendMessagetoGroup(to, text, 0, null);
                else await mainUC.sendMessage(to, text, 0);
            }
            if (model.selectedIds != null)
            {
                // The forward results from every recipient are added to one list on the model,
                // which is created on first use.
                model.selectedMessages = model.selectedMessages ?? new List<SelectedMessageModel>();
                model.selectedMessages.AddRange(await WPPHelper.forwardMessages(mainUC.wv, to, model.selectedIds));
            }
            return Strings.Sent;
        }

        private void InitializeComponent()
        {
            Text = Strings.Broadcast + " - " + mainUC.sessionName;
            ClientSize = new Size(480, 420);
            lblInitStatus = new MaterialLabel { Location = new Point(12, 12), AutoSize = true };
            lblRunStatus = new MaterialLabel { Location = new Point(240, 12), AutoSize = true };
            lstStatus = new MaterialListView { Location = new Point(12, 40), Size = new Size(456, 320) };
            lstStatus.Columns.Add(Strings.Number, 220);
            lstStatus.Columns.Add(Strings.Status, 210);
            btnStart = new MaterialButton { Text = Strings.Start, Location = new Point(12, 372), Width = 100 };
            btnPause = new MaterialButton { Text = Strings.Pause, Location = new Point(120, 372), Width = 100 };
            btnStop = new MaterialButton { Text = Strings.Stop, Location = new Point(228, 372), Width = 100 };
            btnStart.Click += btnStart_Click;
            btnPause.Click += btnPause_Click;
            btnStop.Click += btnStop_Click;
            Controls.AddRange(new Control[] { lblInitStatus, lblRunStatus, lstStatus, btnStart, btnPause, btnStop });
        }
    }
}
