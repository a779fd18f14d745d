using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.Models;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json.Linq;

namespace LanviTec.Tests
{
    /// <summary>
    /// One account of the sample web client in a MainUC inside a window, started as the main window
    /// starts it; the outbox file collects what the page sent.
    /// </summary>
    public class Session
    {
        public static readonly string OutboxPath = Path.Combine(Path.GetTempPath(), "lanvitec-outbox-" + System.Diagnostics.Process.GetCurrentProcess().Id + ".jsonl");
        public MainUC UC;
        public Form Window;
        public string Id;

        /// <summary>
        /// On the UI thread: stores a new account and waits until its client is ready, WAPI is
        /// injected and the side panel has loaded. prepare gets the new account's id before the MainUC is made.
        /// </summary>
        public static async Task<Session> Start(string name = "Test", ProxyModel proxy = null, Action<string> prepare = null, MaterialSkin.MaterialSkinManager skin = null)
        {
            Environment.SetEnvironmentVariable("WEBCLIENT_OUTBOX", OutboxPath);
            File.Delete(OutboxPath);
            var s = new Session { Id = new SqLiteBaseRepository().AddSession(name) };
            prepare?.Invoke(s.Id);
            s.UC = new MainUC(s.Id, name, proxy, skin) { Dock = DockStyle.Fill };
            s.Window = new Form { Width = 1200, Height = 800 };
            s.Window.Controls.Add(s.UC);
            s.Window.Show();
            await TestEnv.WaitFor(() => s.UC.wv != null, 90);
            await TestEnv.WaitFor(() => s.Js("typeof WAPI") == "\"object\"" && s.Panel.Document != null
                && s.Panel.Document.GetElementById("botRun") != null, 60);
            await Task.Delay(500);
            return s;
        }

        public WebBrowser Panel => Field<WebBrowser>(UC, "webBrowser11");

        /// <summary>
        /// The side panel's element with that data-id.
        /// </summary>
        public HtmlElement PanelItem(string dataId) => Panel.Document.GetElementsByTagName("button").Cast<HtmlElement>()
            .Concat(Panel.Document.GetElementsByTagName("h4").Cast<HtmlElement>()).First(e => e.GetAttribute("data-id") == dataId);

        public string Js(string script) => UC.wv == null ? null : UC.wv.CoreWebView2.ExecuteScript(script);

        /// <summary>
        /// Lines the page recorded in the outbox (send, delete, leave, remove, join ...).
        /// </summary>
        public static List<JObject> Outbox() => File.Exists(OutboxPath)
            ? File.ReadAllLines(OutboxPath).Where(l => l.Trim() != "").Select(JObject.Parse).ToList()
            : new List<JObject>();

        public void Close()
        {
            Window.Close();
            Window.Dispose();
        }

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        /// <summary>
        /// Calls owner's private method (an event handler the window wires to a click).
        /// </summary>
        public static void Call(object owner, string name, params object[] args) =>
            owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
    }
}
