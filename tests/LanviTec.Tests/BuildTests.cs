using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanviTec.CustomInputs;
using LanviTec.Models;
using Newtonsoft.Json;
using WASender.Models;
using Xunit;

namespace LanviTec.Tests
{
    public class BuildTests
    {
        private readonly SqLiteBaseRepository repo;

        public BuildTests()
        {
            TestEnv.FreshDb();
            repo = new SqLiteBaseRepository();
        }

        [Fact]
        public void Session_is_added_read_unloaded_and_deleted()
        {
            string id = repo.AddSession("Alpha");
            Assert.Equal(1, repo.ReadDataExists("Alpha").Rows.Count);
            Assert.Equal("1", repo.getSessionById(id).Rows[0]["isLoaded"].ToString());
            Assert.Equal(1, repo.loadUnloadAccount(id, "0"));
            Assert.Equal("0", repo.ReadData().Rows[0]["isLoaded"].ToString());
            repo.DeleteSession(id);
            Assert.Equal(0, repo.ReadData().Rows.Count);
        }

        [Fact]
        public void General_setting_round_trips_and_updates_in_place()
        {
            repo.setGeneralSettingBYName(statics.settingName_EnableTrans, "YES", "p1");
            repo.setGeneralSettingBYName(statics.settingName_EnableTrans, "NO", "p1");
            Assert.Equal("NO", repo.getGeneralSettingBYNameString(statics.settingName_EnableTrans, "p1"));
            Assert.Equal(1, repo.getGeneralSettingBYName(statics.settingName_EnableTrans, "p1").Rows.Count);
            Assert.Equal("", repo.getGeneralSettingBYNameString(statics.settingName_EnableTrans, "p2") ?? "");
        }

        [Fact]
        public void Overdue_pending_schedule_becomes_missed_and_status_updates_are_stored()
        {
            string json = JsonConvert.SerializeObject(new BroadcastTransactionModel { message = "hi" });
            repo.InsertSchedule("p1", "past", DateTime.Now.AddHours(-1), json);
            repo.InsertSchedule("p1", "future", DateTime.Now.AddHours(1), json);
            var schedules = Utils.checkSchedule("p1");
            var past = schedules.Single(s => s.name == "past");
            var future = schedules.Single(s => s.name == "future");
            Assert.Equal(Strings.Missed, past.status);
            Assert.True(past.justUpdated);
            Assert.Equal(Strings.Pending, future.status);
            Assert.False(future.justUpdated);
            Assert.Equal("hi", future.broadcastTransactionModel.message);

            repo.updatescheduleStatus(future.Id, Strings.Completed);
            var again = Utils.checkSchedule("p1");
            Assert.Equal(Strings.Completed, again.Single(s => s.name == "future").status);
            Assert.False(again.Single(s => s.name == "past").justUpdated);
        }

        [Fact]
        public void Overdue_pending_reminder_becomes_missed_and_status_updates_are_stored()
        {
            DateTime past = DateTime.Now.AddHours(-1), future = DateTime.Now.AddHours(1);
            repo.InsertReminder(Reminder("past", past));
            repo.InsertReminder(Reminder("future", future));
            var reminders = Utils.checkReminders("p1");
            Assert.Equal(Strings.Missed, reminders.Single(r => r.name == "past").status);
            Assert.True(reminders.Single(r => r.name == "past").justUpdated);
            var pending = reminders.Single(r => r.name == "future");
            Assert.Equal(Strings.Pending, pending.status);
            repo.updateReminderStatus(pending.Id, Strings.Completed);
            Assert.Equal(Strings.Completed, Utils.checkReminders("p1").Single(r => r.name == "future").status);
        }

        private static global::Models.ReminderModel Reminder(string name, DateTime at) => new global::Models.ReminderModel
        {
            name = name, SessionId = "p1", ReminderforID = "15550000002", ReminderforText = "call",
            day = at.Day, month = at.Month, year = at.Year, hour = at.Hour, minute = at.Minute
        };

        [Fact]
        public void Report_counts_success_and_failure_and_encodes_values()
        {
            var model = new BroadcastTransactionModel
            {
                message = "<b>Sale</b>",
                numbers = new List<NumberStatusModel>
                {
                    new NumberStatusModel { number = "1", isSent = true, status = "Sent" },
                    new NumberStatusModel { number = "2", isSent = false, status = "<i>bad</i>" },
                },
                groups = new List<WAPI_GroupModel> { new WAPI_GroupModel { GroupName = "G&G", isSent = true, status = "Sent" } },
            };
            string html = Utils.GenerateReport(model);
            Assert.Contains(Strings.TotalSuccess + " = 2", html);
            Assert.Contains(Strings.TotalFail + " = 1", html);
            Assert.Contains("&lt;b&gt;Sale&lt;/b&gt;", html);
            Assert.Contains("&lt;i&gt;bad&lt;/i&gt;", html);
            Assert.Contains("G&amp;G", html);
            Assert.DoesNotContain("<i>bad</i>", html);
        }

        [Fact]
        public void Key_markers_are_replaced()
        {
            var parameters = new List<ParameterModel> { new ParameterModel { ParameterName = "Name", ParameterValue = "Ann" } };
            string text = Utils.ReplaceKeyMarker("Hi {{Name}} `x`\n{{ KEY :a|a}} {{ RANDOM }}", parameters);
            var lines = text.Split('\n');
            Assert.Equal("Hi Ann x", lines[0]);
            Assert.Matches("^a [1-4][0-9]{4}$", lines[1]);
            Assert.Equal("{{name}}", Utils.ReplaceKeyMarker("{{name}}", parameters));
        }

        [Fact]
        public void Activation_is_always_refused()
        {
            string file = Path.Combine(TestEnv.DataDir, Config.ActivationFile);
            Config.ActivateProduct(Config.Base64Encode("{\"PurchaseCode\":\"x\"}"));
            Assert.True(File.Exists(file));
            Assert.False(Config.IsProductActive());
            Assert.False(Config.ValidatePurhaseCode());
            Assert.Null(Config.getEndDate());
            Config.ActivateProduct("key");
            Config.deActivateProduct();
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void Static_lists_carry_their_codes()
        {
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, statics.broadCasttargetTypes().Select(i => i.Id));
            Assert.Equal(Strings.UploadExcel, statics.broadCasttargetTypes()[4].Name);
            Assert.Equal(new[] { 1, 2, 3, 4 }, statics.broadCastMessageTypes().Select(i => i.Id));
        }

        private class KeyBox : Int32TextBox
        {
            public bool Swallows(char c) { var e = new KeyPressEventArgs(c); OnKeyPress(e); return e.Handled; }
        }

        [Fact]
        public void Int32_box_accepts_digits_leading_minus_and_backspace_only()
        {
            TestEnv.OnUi(() =>
            {
                var box = new KeyBox();
                Assert.False(box.Swallows('7'));
                Assert.False(box.Swallows('\b'));
                Assert.False(box.Swallows('-'));
                Assert.True(box.Swallows('a'));
                box.Text = "12";
                box.SelectionStart = 2;
                Assert.True(box.Swallows('-'));
            });
        }
    }
}
