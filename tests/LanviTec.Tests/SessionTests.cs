using System.Linq;
using System.Threading.Tasks;
using LanviTec.Models;
using Newtonsoft.Json;
using Xunit;

namespace LanviTec.Tests
{
    public class SessionTests
    {
        public SessionTests()
        {
            TestEnv.FreshDb();
        }

        [Fact]
        public void Session_reaches_the_ready_client_and_answers_from_the_account()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                Assert.Equal("\"object\"", s.Js("typeof WPP"));
                var contacts = await WPPHelper.getMyContacts(s.UC.wv);
                Assert.Equal(new[] { "15550000002", "15550000003" }, contacts.Select(c => c.number).OrderBy(n => n));
                var groups = await WPPHelper.getMyGroups(s.UC.wv);
                Assert.Equal(2, groups.Count);
                var members = await WPPHelper.GetGroupMembers(groups.First(g => g.GroupName == "Friends"), s.UC.wv);
                Assert.Equal(3, members.Count);
                Assert.Equal(1, await WPPHelper.validateNumberInt(s.UC.wv, "15550000002"));
                Assert.Equal(0, await WPPHelper.validateNumberInt(s.UC.wv, "15550009999"));
                Assert.Equal(2, (await s.UC.getAllLabels()).Count);

                await s.UC.sendMessage("15550000002", "Ping", 0);
                await TestEnv.WaitFor(() => Session.Outbox().Any(l => (string)l["kind"] == "send"));
                var sent = Session.Outbox().Single(l => (string)l["kind"] == "send");
                Assert.Contains("15550000002", sent.ToString());
                Assert.Contains("Ping", sent.ToString());
                s.Close();
            });
        }

        [Fact]
        public void Page_messages_reach_the_program()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                string posted = null;
                s.UC.wv.CoreWebView2.WebMessageReceived += (o, e) => posted = e.WebMessageAsJson;
                s.Js("__arrive({id:'false_15550000002@c.us_N1',from:'15550000002@c.us',to:'15550000001@c.us',fromMe:false,type:'chat',body:'New one',t:1})");
                await TestEnv.WaitFor(() => posted != null && posted.Contains("New one"));
                var msg = JsonConvert.DeserializeObject<IncommingMessageModel>(posted);
                Assert.Equal("15550000002@c.us", msg.from);
                Assert.Equal("false_15550000002@c.us_N1", msg.id);

                // A chat opening reaches ReceiveLoginData, which adds the footer strip once.
                s.Js("__openChat('15550000002@c.us')");
                await TestEnv.WaitFor(() => s.Js("document.querySelectorAll('.LanviTec_weard_1').length") == "1");
                await Task.Delay(1500);
                Assert.Equal("1", s.Js("document.querySelectorAll('.LanviTec_weard_1').length"));
                s.Close();
            });
        }

        [Fact]
        public void Panel_loads_with_captions_and_a_stored_bot_is_restored_running()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                await TestEnv.WaitFor(() => s.PanelItem("btnChats").InnerText.Trim() == Strings.CHATS);
                Assert.Equal(Strings.GroupUtilities + "...", s.PanelItem("btnGroupUtilities").InnerText.Trim());
                s.UC.startBot();
                Assert.Contains("on", s.Panel.Document.GetElementById("botRun").GetAttribute("className") + s.Panel.Document.GetElementById("botRun").GetAttribute("class"));
                Assert.Equal("1", new SqLiteBaseRepository().getSessionById(s.Id).Rows[0]["IsBotRunning"].ToString());
                s.UC.stopBot();
                Assert.Equal("0", new SqLiteBaseRepository().getSessionById(s.Id).Rows[0]["IsBotRunning"].ToString());
                s.Close();
            });
        }
    }
}
