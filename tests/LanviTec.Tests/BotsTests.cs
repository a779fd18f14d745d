/*
 * Tests the account's bots against a session page. Incoming messages are fed in through the page's
 * __arrive function, and outgoing actions are read back from Session.Outbox by kind (send, delete,
 * remove). ChatServerFixture starts the ChatServer process once for the whole class and points the
 * general settings at it; the tests expect AI answers of the form "Reply to: " plus the user's
 * text. Each test opens a bot form, places it in its MainUC field, starts it with its button
 * handler, then feeds in messages and waits on the outbox and on warning counts in the database.
 * Covered are keyword auto-reply, AI mode and its history, the group link guard, ChatGPT settings,
 * reply suggestions, restoring bots on restart, and the refusals for incomplete input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.Models;
using Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WASender.Models;
using Xunit;

namespace LanviTec.Tests
{
    /// <summary>
    /// The chat-completion stand-in on a free port, with the program's settings pointing at it.
    /// </summary>
    public class ChatServerFixture : IDisposable
    {
        /// <summary>
        /// The ChatServer child process, kept so Dispose can end it.
        /// </summary>
        private readonly Process server;

        public ChatServerFixture()
        {
            // Port 0 asks the OS for a free loopback port; the probe is stopped at once so the
            // server process can bind that number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ChatServerFixture).Assembly.Location), "ChatServer.exe");
            // Runs under mono with the port as its only argument; stdout is redirected so the
            // ready line can be read.
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            // ReadLine blocks until the server prints its first line, so no test starts before it
            // listens; any other first line fails the fixture.
            Assert.Equal("ChatServer listening on " + port, server.StandardOutput.ReadLine());
            // The base URL keeps two format slots, {0} and {1}, after the host and port; the
            // settings file holds only this value.
            File.WriteAllText(Config.GetGeneralSettingsFilePath(), JsonConvert.SerializeObject(new GeneralSettingsModel { OpenAIBaseUrl = "http://127.0.0.1:" + port + "/{0}/{1}" }));
        }

        public void Dispose()
        {
            // Kill ends the server outright; WaitForExit makes sure it has gone before the
            // settings file written in the constructor is deleted.
            server.Kill();
            server.WaitForExit();
            File.Delete(Config.GetGeneralSettingsFilePath());
        }
    }

    public class BotsTests : IClassFixture<ChatServerFixture>
    {
        /// <summary>
        /// The id of the page's group whose name the guard lists as Friends.
        /// </summary>
        const string Friends = "120363000000000001@g.us";
        private readonly SqLiteBaseRepository repo;

        public BotsTests()
        {
            TestEnv.FreshDb();
            repo = new SqLiteBaseRepository();
        }

        /// <summary>
        /// Outbox entries of one kind, kept in their outbox order.
        /// </summary>
        static List<JObject> Sent(string kind) => Session.Outbox().Where(l => (string)l["kind"] == kind).ToList();

        static string Bodies() => string.Join("|", Sent("send").Select(l => (string)l["to"] + ":" + (string)l["body"]));

        // The window as MainUC's Body_MouseUp keeps it: in its field, where page messages reach it.
        static T Open<T>(Session s, string field, T form)
        {
            // The field is private, so it is set by reflection; the same form is returned so the
            // caller can keep using it.
            typeof(MainUC).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s.UC, form);
            return form;
        }

        /// <summary>
        /// The anonymous object becomes one JSON literal for __arrive. Author and id stay null
        /// unless given, which makes it a direct chat message whose id the page chooses.
        /// </summary>
        static void Arrive(Session s, string from, string body, string author = null, string type = "chat", string id = null) =>
            s.Js("__arrive(" + JsonConvert.SerializeObject(new { id, from, author, body, type }) + ")");

        static async Task<GroupGuard> StartGuard(Session s, string maxWarnings = "3")
        {
            // After Show, the group list fills asynchronously; the wait ends once it has items.
            // FindIndex then gives the index of Friends, and only that group is checked before the
            // limit is set and the guard started.
            var guard = Open(s, "groupGuard", new GroupGuard(s.UC));
            guard.Show();
            await TestEnv.WaitFor(() => guard.lstGroups.Items.Count > 0);
            guard.lstGroups.SetItemChecked(guard.lstGroups.Items.Cast<WAPI_GroupModel>().ToList().FindIndex(g => g.GroupId == Friends), true);
            guard.txtMaxWarnings.Text = maxWarnings;
            guard.btnStart_Click(null, null);
            return guard;
        }

        // The account started again in a new MainUC, as the next program start does.
        static async Task<Session> Reopen(Session old)
        {
            // The old session is closed first. The new MainUC reuses its id, so it finds the bot
            // settings stored under that id.
            old.Close();
            var s = new Session { Id = old.Id, UC = new MainUC(old.Id, "Test", null) { Dock = DockStyle.Fill }, Window = new Form { Width = 1200, Height = 800 } };
            s.Window.Controls.Add(s.UC);
            s.Window.Show();
            // Js returns JSON-encoded results, so typeof WAPI comes back as the quoted string
            // "object" once the page script is ready.
            await TestEnv.WaitFor(() => s.UC.wv != null && s.Js("typeof WAPI") == "\"object\"", 90);
            return s;
        }

        [Fact]
        public void Auto_reply_answers_a_matching_message_and_not_another()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var bot = Open(s, "waAutoReplyForm", new WaAutoReplyForm(s.UC));
                bot.gridRules.Rows.Add("price", "Our price is 10 USD");
                bot.btnStart_Click(null, null);
                Assert.True(s.UC._isBotRunning);
                // The first message has no keyword and must get no reply. The match on PRICE shows
                // that keywords ignore case.
                Arrive(s, "15550000002@c.us", "Hello again");
                Arrive(s, "15550000009@c.us", "What is the PRICE?");
                await TestEnv.WaitFor(() => Sent("send").Count > 0);
                // The wait ends at the first send; the pause gives any wrong second reply time to
                // appear before the exact comparison.
                await Task.Delay(1500);
                Assert.Equal("15550000009@c.us:Our price is 10 USD", Bodies());
                s.Close();
            });
        }

        [Fact]
        public void AI_mode_answers_from_the_chat_server_and_keeps_the_history()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                // Starting in AI mode is refused without saved ChatGPT settings for this session
                // (see the refusal test), so they are inserted first.
                repo.insert_chatGPT_settings(new ChatGPTSettingsModel { APIKey = "test-key", Model = "ChatGPTTurbo", language = "", sessionId = s.Id });
                var bot = Open(s, "waAutoReplyForm", new WaAutoReplyForm(s.UC));
                bot.chkAIMode.Checked = true;
                bot.btnStart_Click(null, null);
                // Starting stores the mode as the general setting AI_MODE = "YES" for this
                // session.
                Assert.Equal("YES", repo.getGeneralSettingBYNameString("AI_MODE", s.Id));
                Arrive(s, "15550000009@c.us", "Do you ship abroad?");
                await TestEnv.WaitFor(() => Sent("send").Count > 0);
                Assert.Equal("15550000009@c.us:Reply to: Do you ship abroad?", Bodies());
                // The history is read by the bare number, without @c.us, and holds exactly one
                // input and response pair.
                var history = repo.gpt_getPrevious_responces("15550000009");
                Assert.Equal("Do you ship abroad?=Reply to: Do you ship abroad?", history.Single().userInput + "=" + history.Single().response);
                s.Close();
            });
        }

        [Fact]
        public void Group_guard_deletes_and_warns_a_members_link_and_removes_the_member_at_the_limit()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                // With a limit of 2, the first link warns and the second removes the member.
                var guard = await StartGuard(s, "2");
                Assert.Equal(new[] { "Friends" }, guard.lstGroups.Items.Cast<WAPI_GroupModel>().Select(g => g.GroupName));
                Assert.True(s.UC._isGroupBorRunnig);

                // The id has the form false_<group>_<message>_<author>; the guard must delete
                // exactly this message and quote it in its warning.
                Arrive(s, Friends, "Buy at https://spam.example", "15550000002@c.us", id: "false_" + Friends + "_L1_15550000002@c.us");
                // One link gives one delete, one warning sent to the group and a stored warning
                // count of 1.
                await TestEnv.WaitFor(() => Sent("delete").Count == 1 && Sent("send").Count == 1 && repo.getWarningCount(Friends, "15550000002") == 1);
                Assert.Equal("false_" + Friends + "_L1_15550000002@c.us", (string)Sent("delete")[0]["ids"][0]);
                Assert.Equal(Friends + ":" + Strings.LinksAreNotAllowedInThisGroup, Bodies());
                Assert.Equal("false_" + Friends + "_L1_15550000002@c.us", (string)Sent("send")[0]["quotedMsg"]);

                Arrive(s, Friends, "again www.spam.example", "15550000002@c.us");
                await TestEnv.WaitFor(() => Sent("remove").Count == 1 && repo.getWarningCount(Friends, "15550000002") == 2);
                Assert.Equal("15550000002@c.us", (string)Sent("remove")[0]["participants"][0]);
                Assert.Equal(2, Sent("delete").Count);
                guard.btnStop_Click(null, null);
                guard.Close();
                s.Close();
            });
        }

        [Fact]
        public void Saved_ChatGPT_settings_read_back_and_show_the_suggestion_button()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                s.UC.enableDisableChatGPT(); // as a chat open does, while still switched off
                // First waits for the disabled marker, then pauses, so that a second insertion
                // would show up as a count of 2.
                await TestEnv.WaitFor(() => s.Js("document.querySelectorAll('#chatgpt_disabled').length") != "0");
                await Task.Delay(500);
                Assert.Equal("1", s.Js("document.querySelectorAll('#chatgpt_disabled').length"));
                var settings = Open(s, "chatGPTSettings", new ChatGPTSettings(s.UC));
                settings.Show();
                settings.txtAPIKey.Text = "sk-test";
                settings.cmbModel.SelectedItem = "GPT4";
                settings.cmbLanguage.SelectedItem = "French";
                settings.txtMaxTokens.Text = "200";
                settings.txtTemperature.Text = "0.5";
                settings.txtHistoryLength.Text = "4";
                settings.chkEnableWithMessages.Checked = true;
                settings.txtPrompts.Text = "Be brief" + Environment.NewLine + "Be kind";
                settings.btnSave_Click(null, null);
                // A successful save clears MainUC's chatGPTSettings field.
                Assert.Null(Session.Field<ChatGPTSettings>(s.UC, "chatGPTSettings"));

                var m = repo.get_chatGTP_SettingsBy_SessionId(s.Id);
                // The stored language is the code "fr" while the form shows French; the prompts
                // are stored as the separate lines of txtPrompts.
                Assert.Equal("sk-test|GPT4|fr|200|0.5|4|True|Be brief,Be kind", string.Join("|", m.APIKey, m.Model, m.language, m.MaxTokens, m.Temperature, m.historyLenghth, m.enableWithMessages, string.Join(",", m.prompts)));
                var again = new ChatGPTSettings(s.UC);
                Assert.Equal("sk-test|GPT4|French|200|0.5|4|True|Be brief,Be kind", string.Join("|", again.txtAPIKey.Text, again.cmbModel.SelectedItem, again.cmbLanguage.SelectedItem,
                    again.txtMaxTokens.Text, again.txtTemperature.Text, again.txtHistoryLength.Text, again.chkEnableWithMessages.Checked, string.Join(",", again.txtPrompts.Lines)));
                // With a key saved, the disabled marker is removed from the page.
                await TestEnv.WaitFor(() => s.Js("document.getElementById('chatgpt_disabled')") == "null");

                // A second save updates the same row.
                again.Show();
                again.txtAPIKey.Text = "sk-other";
                again.btnSave_Click(null, null);
                Assert.Equal("sk-other|GPT4", repo.get_chatGTP_SettingsBy_SessionId(s.Id).APIKey + "|" + repo.get_chatGTP_SettingsBy_SessionId(s.Id).Model);
                // The Id is unchanged, so the second save overwrote the first row.
                Assert.Equal(m.Id, repo.get_chatGTP_SettingsBy_SessionId(s.Id).Id);
                s.Close();
            });
        }

        [Fact]
        public void The_reply_suggestion_lands_in_the_chat_input_unsent()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                repo.insert_chatGPT_settings(new ChatGPTSettingsModel { APIKey = "test-key", Model = "ChatGPTTurbo", language = "", sessionId = s.Id, enableWithMessages = true });
                s.Js("__openChat('15550000002@c.us')");
                // Opening a chat with enableWithMessages on adds exactly one ._CRM_CHATGPT button
                // to the page.
                await TestEnv.WaitFor(() => s.Js("document.querySelectorAll('._CRM_CHATGPT').length") == "1");
                s.Js("document.querySelector('._CRM_CHATGPT').dispatchEvent(new Event('click'))");
                // The click asks the chat server and writes "Reply to: Hello" into the compose
                // box; the value comes back JSON-quoted from Js.
                await TestEnv.WaitFor(() => s.Js("document.querySelector('#main .compose').textContent") == "\"Reply to: Hello\"");
                // The suggestion is only placed in the input; nothing reaches the outbox.
                Assert.Empty(Sent("send"));
                s.Close();
            });
        }

        [Fact]
        public void Running_bots_are_restored_when_the_account_starts_again()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var bot = Open(s, "waAutoReplyForm", new WaAutoReplyForm(s.UC));
                bot.gridRules.Rows.Add("price", "Our price is 10 USD");
                bot.btnStart_Click(null, null);
                var guard = await StartGuard(s);
                guard.Close();
                // Closing the guard form leaves it undisposed while its guard runs.
                Assert.False(guard.IsDisposed);

                s = await Reopen(s);
                // Both flags have to come back in the new MainUC from stored settings alone,
                // without any bot form being opened.
                await TestEnv.WaitFor(() => s.UC._isBotRunning && s.UC._isGroupBorRunnig);
                Arrive(s, "15550000009@c.us", "price?");
                Arrive(s, Friends, "https://spam.example", "15550000002@c.us");
                // A single delete and a warning count still at 1 after the pause show that each
                // message was handled once.
                await TestEnv.WaitFor(() => Sent("send").Count == 2 && Sent("delete").Count == 1 && repo.getWarningCount(Friends, "15550000002") == 1);
                await Task.Delay(1500);
                // The two replies may arrive in either order, so the bodies are sorted before
                // comparing.
                Assert.Equal(new[] { Friends + ":" + Strings.LinksAreNotAllowedInThisGroup, "15550000009@c.us:Our price is 10 USD" }, Bodies().Split('|').OrderBy(b => b));
                Assert.Single(Sent("delete"));
                Assert.Equal(1, repo.getWarningCount(Friends, "15550000002"));
                s.Close();
            });
        }

        [Fact]
        public void Rules_match_in_any_case_the_first_wins_markers_expand_and_only_texts_are_answered()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var bot = Open(s, "waAutoReplyForm", new WaAutoReplyForm(s.UC));
                // price comes before price list, so a text containing both is answered by the
                // first rule.
                bot.gridRules.Rows.Add("price", "Price: 10");
                bot.gridRules.Rows.Add("price list", "List attached");
                // The assertion below shows this reply's marker expanding to "Yes".
                bot.gridRules.Rows.Add("ship", "{{ KEY :Yes|Yes}}, we ship");
                bot.btnStart_Click(null, null);
                // A second form's init reads the saved rules back in the order they were entered;
                // the grid's empty new row is left out.
                var reread = new WaAutoReplyForm(s.UC);
                reread.init();
                Assert.Equal("price,price list,ship", string.Join(",", reread.gridRules.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[0].Value)));

                // An image carrying the keyword and a group message get no reply; only the direct
                // text does, answered by the first rule.
                Arrive(s, "15550000009@c.us", "price", type: "image");
                Arrive(s, Friends, "price", "15550000002@c.us");
                Arrive(s, "15550000002@c.us", "Send the PRICE LIST");
                await TestEnv.WaitFor(() => Sent("send").Count == 1);
                Arrive(s, "15550000009@c.us", "Do you SHIP?");
                await TestEnv.WaitFor(() => Sent("send").Count == 2);
                // After Stop a matching text gets no answer; the pause gives a wrong reply time to
                // show up.
                bot.btnStop_Click(null, null);
                Arrive(s, "15550000009@c.us", "price");
                await Task.Delay(1500);
                Assert.Equal("15550000002@c.us:Price: 10|15550000009@c.us:Yes, we ship", Bodies());
                s.Close();
            });
        }

        [Fact]
        public void Group_guard_leaves_admins_clean_messages_and_unguarded_groups_alone()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                // Adds a second group, Staff, and makes 15550000003 an admin of the first group,
                // Friends.
                s.Js("__account.groups.push({id:'120363000000000003@g.us',name:'Staff',participants:['15550000001@c.us','15550000002@c.us'],admins:['15550000001@c.us']});"
                    + "__account.groups[0].admins.push('15550000003@c.us')");
                var guard = await StartGuard(s);
                Assert.Equal(new[] { "Friends", "Staff" }, guard.lstGroups.Items.Cast<WAPI_GroupModel>().Select(g => g.GroupName));
                // An admin's link, a member's text without a link, and a link in the unchecked
                // Staff group must all be left alone.
                Arrive(s, Friends, "admin link https://ok.example", "15550000003@c.us");
                Arrive(s, Friends, "no link here", "15550000002@c.us");
                Arrive(s, "120363000000000003@g.us", "https://elsewhere.example", "15550000002@c.us");
                Arrive(s, Friends, "http://spam.example", "15550000002@c.us", id: "false_" + Friends + "_L9_15550000002@c.us");
                await TestEnv.WaitFor(() => Sent("delete").Count > 0);
                await Task.Delay(1500);
                // Only the member's link in the guarded group is deleted and warned.
                Assert.Equal("false_" + Friends + "_L9_15550000002@c.us", (string)Sent("delete").Single()["ids"][0]);
                Assert.Single(Sent("send"));

                guard.btnStop_Click(null, null);
                Arrive(s, Friends, "http://spam.example", "15550000002@c.us");
                await Task.Delay(1500);
                // Once the guard is stopped, the same link is no longer deleted.
                Assert.Single(Sent("delete"));
                guard.Close();
                s.Close();
            });
        }

        [Fact]
        public void Incomplete_settings_are_refused_and_nothing_starts()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var bot = Open(s, "waAutoReplyForm", new WaAutoReplyForm(s.UC));
                // The auto-reply checks in order: no rules and AI off, then AI on without saved
                // settings. With AI still on, a rule with an empty reply is reported instead of
                // the missing settings.
                Assert.Equal(new[] { Strings.AddAtLeastOneRuleOrTurnOnAIMode }, TestEnv.Messages(() => bot.btnStart_Click(null, null)));
                bot.chkAIMode.Checked = true;
                Assert.Equal(new[] { Strings.SaveTheChatGPTSettingsFirst }, TestEnv.Messages(() => bot.btnStart_Click(null, null)));
                bot.gridRules.Rows.Add("price", "");
                Assert.Equal(new[] { Strings.EveryRuleNeedsAKeywordAndAReply }, TestEnv.Messages(() => bot.btnStart_Click(null, null)));
                Assert.False(s.UC._isBotRunning);
                // No refusal starts the bot or stores rules.
                Assert.Null(repo.getGeneralSettingBYNameString(WaAutoReplyForm.settingName_AUTO_REPLY_RULES, s.Id));

                var guard = Open(s, "groupGuard", new GroupGuard(s.UC));
                // Set up without Show; loadGroups is awaited so the list is filled before the
                // checks.
                guard.init();
                await guard.loadGroups();
                Assert.Equal(new[] { Strings.SelectAtLeastOneGroup }, TestEnv.Messages(() => guard.btnStart_Click(null, null)));
                guard.lstGroups.SetItemChecked(0, true);
                guard.txtWarning.Text = " ";
                Assert.Equal(new[] { Strings.PleaseEnterAWarningText }, TestEnv.Messages(() => guard.btnStart_Click(null, null)));
                guard.txtWarning.Text = "No links";
                // Both text and 0 are refused with the same whole-number message.
                foreach (string max in new[] { "x", "0" })
                {
                    guard.txtMaxWarnings.Text = max;
                    Assert.Equal(new[] { Strings.WarningsBeforeRemovalMustBeAWholeNumber }, TestEnv.Messages(() => guard.btnStart_Click(null, null)));
                }
                Assert.False(s.UC._isGroupBorRunnig);

                var settings = new ChatGPTSettings(s.UC);
                Assert.Equal(new[] { Strings.PleaseEnterTheAPIKey }, TestEnv.Messages(() => settings.btnSave_Click(null, null)));
                settings.txtAPIKey.Text = "sk-test";
                settings.txtMaxTokens.Text = "many";
                Assert.Equal(new[] { Strings.MaxTokensMustBeAWholeNumber }, TestEnv.Messages(() => settings.btnSave_Click(null, null)));
                settings.txtMaxTokens.Text = "100";
                settings.txtTemperature.Text = "hot";
                Assert.Equal(new[] { Strings.TemperatureMustBeANumber }, TestEnv.Messages(() => settings.btnSave_Click(null, null)));
                // An empty temperature passes its check, since the next error is about the history
                // length.
                settings.txtTemperature.Text = "";
                settings.txtHistoryLength.Text = "some";
                Assert.Equal(new[] { Strings.HistoryLengthMustBeAWholeNumber }, TestEnv.Messages(() => settings.btnSave_Click(null, null)));
                // No refusal saved a settings row.
                Assert.Null(repo.get_chatGTP_SettingsBy_SessionId(s.Id));
                s.Close();
            });
        }
    }
}
