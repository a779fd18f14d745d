/*
 * Tests that drive one account's web client through Session.Start, then check both what the helper
 * calls read from the page and what the page writes to the outbox file. Each test runs its body
 * through TestEnv.OnUi, starts a Session against the database that the constructor has just reset,
 * and closes the window when it is done. Commands are checked by reading outbox lines filtered by
 * their "kind" field. Page posts arrive asynchronously, so assertions first wait with
 * TestEnv.WaitFor. Pump keeps the message loop turning so that message boxes raised by page clicks
 * can be collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.Models;
using Microsoft.Web.WebView2.Core;
using Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WASender.Models;
using Xunit;

namespace LanviTec.Tests
{
    public class SessionTests
    {
        /// <summary>
        /// Group id that the group send, mention, removal, exit and delete calls all target.
        /// </summary>
        const string Friends = "120363000000000001@g.us";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a fresh database.
        /// </summary>
        public SessionTests()
        {
            TestEnv.FreshDb();
        }

        /// <summary>
        /// Re-reads the outbox file on each call, so it also sees lines appended since the previous
        /// call.
        /// </summary>
        static List<JObject> Sent(string kind) => Session.Outbox().Where(l => (string)l["kind"] == kind).ToList();

        // Lets the message loop run for ms (page posts and message boxes are handled meanwhile).
        static void Pump(int ms)
        {
            // DoEvents handles queued window messages and page posts, and the 20 ms sleep keeps
            // the loop from spinning at full speed.
            var end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
        }

        [Fact]
        public void Session_reaches_the_ready_client_and_the_data_calls_answer_from_the_account()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var wv = s.UC.wv;
                var panel = s.Panel;
                // With a 4:1 split of the window, the client is about four times the panel's
                // width, so the "more than 3 times" check leaves slack. The bounds are printed if
                // it fails.
                Assert.True(wv.Left < panel.Left && wv.Width > 3 * panel.Width, wv.Bounds + " " + panel.Bounds); // client 80% left, panel 20% right
                Assert.Equal(CoreWebView2PermissionState.Allow, wv.CoreWebView2.PermissionState);
                Assert.Equal("15550000001", await WPPHelper.getMyUserId(wv));
                Assert.True(await WPPHelper.isBusiness(wv));
                Assert.Equal("done", await WPPHelper.isListReady(wv));
                // 1 for a number the fake account knows and 0 for one it doesn't.
                Assert.Equal(1, await WPPHelper.validateNumberInt(wv, "15550000002"));
                Assert.Equal(0, await WPPHelper.validateNumberInt(wv, "15550009999"));
                // The statuses come back in input order, paired with their number as the id.
                var status = await WPPHelper.validateNumber3(new List<ContactModel> { new ContactModel { number = "15550000002" }, new ContactModel { number = "15550009999" } }, 1, 0, wv);
                Assert.Equal(new[] { "15550000002:True", "15550009999:False" }, status.Select(x => x.id + ":" + x.status));

                // Sorted because the helper's contact order isn't asserted.
                Assert.Equal(new[] { "15550000002", "15550000003" }, (await WPPHelper.getMyContacts(wv)).Select(c => c.number).OrderBy(n => n));
                Assert.Equal(3, (await WPPHelper.getAllChats(wv)).Count);
                Assert.Equal(new[] { "New customer", "Paid" }, (await s.UC.getAllLabels()).Select(l => l.name));
                Assert.Equal("15550000002", (await WPPHelper.getAlChatsWithLabel(wv, "New customer")).Single().number);

                var details = await WPPHelper.getAllGroupsDetails(wv);
                // Each group is compared as name, participant count, iAmAdmin and canSend.
                Assert.Equal(new[] { "Friends:3:True:True", "Customers:3:False:False" }, details.Select(g => g.GroupName + ":" + g.ParticipantCount + ":" + g.iAmAdmin + ":" + g.canSend));
                var groups = await WPPHelper.getMyGroups(wv);
                Assert.Equal(2, groups.Count);
                Assert.Equal(3, (await WPPHelper.GetGroupMembers(groups.First(g => g.GroupName == "Friends"), wv)).Count);

                // With no chat open, the call yields the text "null" rather than a C# null.
                Assert.Equal("null", await WPPHelper.getActiveChatNumber(wv));
                s.Js("__openChat('15550000002@c.us')");
                Assert.Equal("15550000002", await WPPHelper.getActiveChatNumber(wv));
                var msgs = await WPPHelper.getActiveMessages(wv);
                Assert.Equal(new[] { "system:Hi Alice:15550000002", "user:Hello:15550000002" }, msgs.Select(m => m.role + ":" + m.content + ":" + m.number));
                // Reading data must leave nothing in the outbox.
                Assert.Empty(Session.Outbox());
                s.Close();
            });
        }

        [Fact]
        public void Command_calls_record_what_they_sent_in_the_outbox()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var wv = s.UC.wv;
                const string png = "data:image/png;base64,iVBORw0KGgo=";
                await s.UC.sendMessage("15550000002", "Ping", 0);
                await WPPHelper.SendMessageFull(wv, "15550000003", 0, "Pick", new List<ButtonHolderModel> { new ButtonHolderModel { title = "T", buttons = { new ButtonsModel { text = "Yes" } } } });
                await s.UC.sendSendVideo("15550000002", png, "Pic", 0, "a.png");
                await s.UC.sendMessagetoGroup(Friends, "Hi @everyone", 0, null);
                await WPPHelper.SendVideoAsyncGroup(wv, Friends, png, "Cap", "g.png");
                // All five sends are recorded asynchronously, so the test waits for the full count
                // before reading.
                await TestEnv.WaitFor(() => Sent("send").Count == 5);
                // Keyed by body. ToDictionary throws on duplicate keys, so each send above uses
                // different text.
                var sent = Sent("send").ToDictionary(l => (string)l["body"]);
                Assert.Equal("15550000002@c.us", (string)sent["Ping"]["to"]);
                Assert.Equal("Yes", (string)sent["Pick"]["buttons"][0]["text"]);
                Assert.Equal("image:a.png", sent["Pic"]["type"] + ":" + sent["Pic"]["filename"]);
                // "Hi @everyone" is recorded with body "Hi " and a three-entry mentionedList, one
                // entry for each of the participants Friends reports.
                Assert.Equal(3, sent["Hi "]["mentionedList"].Count());
                Assert.Equal(Friends, (string)sent["Cap"]["to"]);

                await WPPHelper.removeParticipants(Friends, "15550000002", wv);
                await WPPHelper.groupExit(Friends, wv);
                await WPPHelper.groupDelete(Friends, wv);
                // A successful forward returns one result whose status is "Success".
                var fwd = await WPPHelper.forwardMessages(wv, "15550000003", new List<string> { "false_15550000002@c.us_M1" });
                Assert.Equal("Success", fwd.Single().status);
                await TestEnv.WaitFor(() => Sent("delete").Any());
                // Skip(5) passes over the five sends, and the remaining kinds must appear in call
                // order.
                Assert.Equal(new[] { "remove", "leave", "delete", "forward" }, Session.Outbox().Skip(5).Select(l => (string)l["kind"]));
                Assert.Equal("15550000002@c.us", (string)Sent("remove")[0]["participants"][0]);
                Assert.Equal("Hello", (string)Sent("forward")[0]["body"]);
                s.Close();
            });
        }

        [Fact]
        public void Stored_settings_apply_at_start()
        {
            // Built outside OnUi. The constructor has already reset the database.
            var repo = new SqLiteBaseRepository();
            TestEnv.OnUi(async () =>
            {
                // prepare runs after the account row exists and before MainUC is built, so the
                // control reads these settings while it starts.
                var s = await Session.Start(prepare: id =>
                {
                    repo.setGeneralSettingBYName(statics.settingName_ENABLED_SM, "YES", id);
                    repo.setGeneralSettingBYName(statics.settingName_SIGNETURE_TEXT, "-- Shop", id);
                    repo.setGeneralSettingBYName(statics.settingName_EnableTrans, "YES", id);
                    repo.setGeneralSettingBYName(statics.str_blurmessages, "True", id);
                    repo.setGeneralSettingBYName(statics.str_blurdp, "False", id);
                    repo.insert_chatGPT_settings(new ChatGPTSettingsModel { sessionId = id, APIKey = "k", Model = "0", enableWithMessages = true });
                });
                // ExecuteScript returns JSON text, so the result is "true" or "false" as a string.
                Func<string, string> has = el => s.Js("!!document.getElementById('" + el + "')");
                Assert.Equal("true", has("LanviTec_blur_messages"));
                Assert.Equal("false", has("LanviTec_blur_dp"));
                // With translation and ChatGPT-with-messages both enabled, neither "disabled"
                // marker element may exist.
                Assert.Equal("false", has("message_translation_disabled"));
                Assert.Equal("false", has("chatgpt_disabled"));
                // indexOf gives -1 when absent, so "> 0" confirms the style rule was written into
                // the head.
                Assert.Equal("true", s.Js("document.head.innerHTML.indexOf('.LanviTec_weard_1') > 0"));

                await s.UC.sendMessage("15550000002", "A", 0);
                await TestEnv.WaitFor(() => Sent("send").Any());
                // The signature follows the text after a blank line: "A" + "\n\n" + "-- Shop".
                Assert.Equal("A\n\n-- Shop", (string)Sent("send").Single()["body"]);
                s.Close();
            });
        }

        [Fact]
        public void Filters_unknown_numbers_and_empty_lists_follow_the_script_rules()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var wv = s.UC.wv;
                await s.UC.sendMessage("15550009999", "Lost", 0);
                await s.UC.sendMessage("15550000009", "Sure", 0);
                // After the first send is recorded, the test waits another 500 ms so that a late
                // send of "Lost" would show up before Single is checked.
                await TestEnv.WaitFor(() => Sent("send").Any());
                await Task.Delay(500);
                Assert.Equal("15550000009@c.us", (string)Sent("send").Single()["to"]);

                string a = "15550000002@c.us", b = "15550000003@c.us", c = "15550000009@c.us";
                // Expected chat id lists for each filter key. A null for "all" serializes to
                // "null".
                var keys = new Dictionary<string, string[]>
                {
                    ["all"] = null, ["unread"] = new[] { a }, ["group"] = new string[0], ["chat"] = new[] { a, b, c },
                    ["business"] = new[] { b }, ["official"] = new string[0], ["awaiting-reply"] = new[] { c },
                    ["needs-reply"] = new[] { a, b }, ["broadcast"] = new string[0], ["saved"] = new[] { a, b }, ["unsaved"] = new[] { c }
                };
                foreach (var k in keys)
                {
                    // filterchats isn't awaited, so the sentinel 'x' lets the wait detect when the
                    // page writes the new filter value.
                    s.Js("__chatFilter='x'");
                    WPPHelper.filterchats(wv, k.Key);
                    await TestEnv.WaitFor(() => s.Js("__chatFilter") != "\"x\"");
                    // The key is prefixed to both sides so that a failing filter names itself.
                    Assert.Equal(k.Key + JsonConvert.SerializeObject(k.Value), k.Key + s.Js("__chatFilter"));
                }

                // The page's account data is emptied, and each list helper must then return an
                // empty list.
                s.Js("__account.labels=[];__account.contacts=[];__account.chats=[]");
                Assert.Empty(await WPPHelper.getAllLabels(wv));
                Assert.Empty(await WPPHelper.getMyContacts(wv));
                Assert.Empty(await WPPHelper.getAllChats(wv));
                s.Close();
            });
        }

        [Fact]
        public void A_new_message_a_chat_open_and_a_suggestion_click_reach_ReceiveLoginData()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                string posted = null;
                // Keeps only the last message the page posted to the host.
                s.UC.wv.CoreWebView2.WebMessageReceived += (o, e) => posted = e.WebMessageAsJson;
                s.Js("__arrive({id:'false_15550000002@c.us_N1',from:'15550000002@c.us',to:'15550000001@c.us',fromMe:false,type:'chat',body:'New one',t:1})");
                // Other posts may come first, so the wait looks for the new body.
                await TestEnv.WaitFor(() => posted != null && posted.Contains("New one"));
                var msg = JsonConvert.DeserializeObject<IncommingMessageModel>(posted);
                Assert.Equal("15550000002@c.us", msg.from);

                // chatopen: the footer strip with the suggestion button, switched off without ChatGPT settings
                s.Js("__openChat('15550000002@c.us')");
                // Exactly one suggestion button in the footer strip.
                await TestEnv.WaitFor(() => s.Js("document.querySelectorAll('._CRM_CHATGPT').length") == "1");
                Assert.Equal("true", s.Js("!!document.getElementById('chatgpt_disabled')"));

                // chatGPTClicked: the last message is ours, so there is nothing to answer
                await s.UC.sendMessage("15550000002", "Thanks!", 0);
                // Waits until our reply is recorded, so it is the chat's latest message when the
                // button is clicked.
                await TestEnv.WaitFor(() => Sent("send").Any());
                s.Js("document.querySelector('._CRM_CHATGPT').click()");
                await TestEnv.WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm"));
                // TestEnv.Messages collects the message box texts raised while Pump runs for 500
                // ms.
                Assert.Equal(new[] { Strings.Youalreadyrepliedthelatestusermessage }, TestEnv.Messages(() => Pump(500)));
                s.Close();
            });
        }
    }
}
