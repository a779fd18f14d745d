/*
 * UI tests for the session's HTML side panel and the campaign report window. They check captions,
 * skin colours, the business-only label button, and the bot, schedule and reminder indicators
 * restored from rows stored before the session starts. The panel is read through its WebBrowser
 * document, and panel script functions are called with InvokeScript.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LanviTec.Models;
using Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LanviTec.Tests
{
    public class PanelTests
    {
        private readonly SqLiteBaseRepository repo;

        public PanelTests()
        {
            TestEnv.FreshDb();
            repo = new SqLiteBaseRepository();
        }

        /// <summary>
        /// Indicator state is held in the element's class: "run on" while running and "run" while
        /// stopped.
        /// </summary>
        static string Shown(Session s, string id) => s.Panel.Document.GetElementById(id).GetAttribute("class");

        [Fact]
        public void Panel_loads_with_captions_and_restores_bots_schedules_and_reminders_from_the_session_row()
        {
            // One day ahead keeps the seeded schedule and reminder in the future while the panel
            // loads.
            var at = DateTime.Now.AddDays(1);
            TestEnv.OnUi(async () =>
            {
                // `prepare` gets the new session id before start-up, so the bot flags, schedule
                // and reminder are already stored when the panel restores state.
                var s = await Session.Start(skin: MaterialSkin.MaterialSkinManager.Instance, prepare: id =>
                {
                    repo.setBotRunning(id, 1);
                    repo.setGBotRunning(id, 1);
                    repo.InsertSchedule(id, "Sale", at, JsonConvert.SerializeObject(new BroadcastTransactionModel { message = "Sale" }));
                    repo.InsertReminder(new ReminderModel { name = "Call", SessionId = id, ReminderforID = "15550000002", ReminderforText = "Alice",
                        day = at.Day, month = at.Month, year = at.Year, hour = at.Hour, minute = at.Minute });
                });
                await TestEnv.WaitFor(() => s.PanelItem("btnChats").InnerText.Trim() == Strings.CHATS);
                Assert.Equal(Strings.GroupUtilities + "...", s.PanelItem("btnGroupUtilities").InnerText.Trim());
                // An empty disabled attribute means enabled; the default sample account is a
                // business account, and the next test shows the non-business case.
                Assert.Equal("", s.PanelItem("btnLabel").GetAttribute("disabled"));
                var c = MaterialSkin.MaterialSkinManager.Instance.ColorScheme.PrimaryColor;
                // The panel's head CSS colours icons with the primary colour of the active
                // MaterialSkin scheme.
                Assert.Contains(".bi {color:rgb(" + c.R + ", " + c.G + ", " + c.B + ")", s.Panel.Document.GetElementsByTagName("head")[0].InnerHtml);
                Assert.True(s.UC._isBotRunning && s.UC._isGroupBorRunnig);
                foreach (var id in new[] { "botRun", "gbotRun", "scheduleRun", "reminderRun" })
                    Assert.Equal(id + ":run on", id + ":" + Shown(s, id));
                Assert.Equal(Strings.Reminders + "-" + Strings.Running + "...", s.Panel.Document.GetElementById("reminderRun").InnerText);
                Assert.True(s.UC.schedulerTimer.Enabled);

                s.UC.stopBot();
                Assert.Equal("run", Shown(s, "botRun"));
                // Each stop and start updates the panel class and also persists the flag in the
                // session row.
                Assert.Equal("0", repo.getSessionById(s.Id).Rows[0]["IsBotRunning"].ToString());
                s.UC.startBot();
                Assert.Equal("run on", Shown(s, "botRun"));
                Assert.Equal("1", repo.getSessionById(s.Id).Rows[0]["IsBotRunning"].ToString());
                s.UC.stopGBot();
                Assert.Equal("run", Shown(s, "gbotRun"));
                Assert.Equal("0", repo.getSessionById(s.Id).Rows[0]["isGroupBotRunning"].ToString());

                s.Close();
            });
        }

        [Fact]
        public void Business_flag_and_reminder_texts_follow_the_panel_rules()
        {
            string account = Path.Combine(Path.GetTempPath(), "lanvitec-nobiz.json");
            var json = JObject.Parse(File.ReadAllText(Path.Combine(TestEnv.ProgramDir, "webclient", "sample-account.json")));
            json["isBusiness"] = false;
            File.WriteAllText(account, json.ToString());
            // WEBCLIENT_ACCOUNT points the client at a copy of the sample account with isBusiness
            // false; the finally block clears it so later tests get the default account.
            Environment.SetEnvironmentVariable("WEBCLIENT_ACCOUNT", account);
            try
            {
                TestEnv.OnUi(async () =>
                {
                    var s = await Session.Start();
                    await TestEnv.WaitFor(() => s.PanelItem("btnChats").InnerText.Trim() == Strings.CHATS);
                    var doc = s.Panel.Document;
                    Assert.Equal("disabled", s.PanelItem("btnLabel").GetAttribute("disabled"));
                    // The flag is passed as the string "True", which re-enables the label button.
                    doc.InvokeScript("setisBusiness", new object[] { "True" });
                    Assert.Equal("", s.PanelItem("btnLabel").GetAttribute("disabled"));

                    // no reminders: the indicator shows the stored stopped text; runReminder the running one
                    Assert.Equal(Strings.Reminders + "-" + Strings.Stopped + "!", doc.GetElementById("reminderRun").InnerText);
                    // Replacing the stored "reminderRunning" text shows that runReminder displays
                    // whatever text is stored under that key.
                    doc.InvokeScript("changeJsonValue", new object[] { "reminderRunning", "Busy" });
                    doc.InvokeScript("runReminder");
                    Assert.Equal("Busy", doc.GetElementById("reminderRun").InnerText);
                    // With no stored schedules the schedule indicator stays stopped.
                    Assert.Equal("run", Shown(s, "scheduleRun"));
                    s.Close();
                });
            }
            finally { Environment.SetEnvironmentVariable("WEBCLIENT_ACCOUNT", null); }
        }

        [Fact]
        public void CampaignReport_shows_the_generated_report()
        {
            TestEnv.OnUi(async () =>
            {
                var model = new BroadcastTransactionModel { message = "Spring sale" };
                // `numbers` can be added to directly, so the model creates the list itself.
                model.numbers.Add(new NumberStatusModel { number = "15550000002", isSent = true, status = "Sent" });
                var report = new CampaignReport(model, "Spring");
                report.Show();
                var browser = Session.Field<WebBrowser>(report, "webBrowser1");
                // WebBrowser loads asynchronously, so the test waits until the body exists and
                // contains the message.
                await TestEnv.WaitFor(() => browser.Document != null && browser.Document.Body != null && browser.Document.Body.InnerText.Contains("Spring sale"));
                Assert.Contains(Strings.TotalSuccess + " = 1", browser.Document.Body.InnerText);
                Assert.Contains("15550000002", browser.Document.Body.InnerText);
                report.Close();
            });
        }
    }
}
