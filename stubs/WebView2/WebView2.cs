// Stands in for the Microsoft.Web.WebView2 package (WinForms control and Core types): the page is the
// web-client stand-in (stubs/WebClient/index.html) run by AngleSharp.Js; all script runs on the UI thread.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AngleSharp;
using AngleSharp.Browser;
using AngleSharp.Common;
using AngleSharp.Dom;
using AngleSharp.Scripting;
using Jint;
using Jint.Native;
using Jint.Native.Json;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class CoreWebView2CreationProperties
    {
        public string UserDataFolder { get; set; }
    }

    /// <summary>
    /// A bare Control: it hosts no browser and paints nothing, where WebView2 shows the page in its
    /// area.
    /// </summary>
    public class WebView2 : Control, ISupportInitialize
    {
        /// <summary>
        /// AllowExternalDrop, DefaultBackgroundColor and ZoomFactor are only stored; in WebView2
        /// they change drop handling, backdrop and zoom of the page.
        /// </summary>
        public bool AllowExternalDrop { get; set; } = true;
        public CoreWebView2CreationProperties CreationProperties { get; set; }
        public Color DefaultBackgroundColor { get; set; } = Color.White;
        public double ZoomFactor { get; set; } = 1;
        public CoreWebView2 CoreWebView2 { get; private set; }

        public void BeginInit() { }
        public void EndInit() { }

        public async Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            if (CoreWebView2 == null)
                CoreWebView2 = new CoreWebView2(environment ?? await CoreWebView2Environment.CreateAsync(null, CreationProperties?.UserDataFolder, null));
        }

        public Task<string> ExecuteScriptAsync(string script)
        {
            return CoreWebView2 == null ? Task.FromException<string>(new InvalidOperationException("CoreWebView2 is not initialized."))
                : CoreWebView2.ExecuteScriptAsync(script);
        }
    }
}

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2CustomSchemeRegistration { }

    public class CoreWebView2EnvironmentOptions
    {
        /// <summary>
        /// Keeps only additionalBrowserArguments; WebView2 also exposes language, target version,
        /// single sign-on and custom schemes as properties.
        /// </summary>
        public CoreWebView2EnvironmentOptions(string additionalBrowserArguments = null, string language = null, string targetCompatibleBrowserVersion = null,
            bool allowSingleSignOnUsingOSPrimaryAccount = false, List<CoreWebView2CustomSchemeRegistration> customSchemeRegistrations = null)
        {
            AdditionalBrowserArguments = additionalBrowserArguments;
        }

        public string AdditionalBrowserArguments { get; set; }
    }

    public class CoreWebView2Environment
    {
        public string UserDataFolder { get; private set; }
        public CoreWebView2EnvironmentOptions Options { get; private set; }

        public static Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null, CoreWebView2EnvironmentOptions options = null)
        {
            // Never fails and starts no browser process, ignoring the executable folder; WebView2
            // throws when no runtime is found.
            return Task.FromResult(new CoreWebView2Environment { UserDataFolder = userDataFolder, Options = options });
        }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        internal CoreWebView2WebMessageReceivedEventArgs(string json) { WebMessageAsJson = json; }
        public string WebMessageAsJson { get; private set; }
    }

    public class CoreWebView2BasicAuthenticationResponse
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class CoreWebView2BasicAuthenticationRequestedEventArgs : EventArgs
    {
        public CoreWebView2BasicAuthenticationResponse Response { get; } = new CoreWebView2BasicAuthenticationResponse();
    }

    public enum CoreWebView2PermissionState { Default, Allow, Deny }

    public class CoreWebView2PermissionRequestedEventArgs : EventArgs
    {
        internal CoreWebView2PermissionRequestedEventArgs(string uri) { Uri = uri; }
        public string Uri { get; private set; }
        public CoreWebView2PermissionState State { get; set; }
    }

    public class CoreWebView2
    {
        // Posts run on the thread that made this object (the UI thread), through a hidden control's queue.
        readonly Control ui = new Control();
        Jint.Engine engine;
        int navigations;

        internal CoreWebView2(CoreWebView2Environment environment)
        {
            Environment = environment;
            ui.CreateControl();
        }

        public CoreWebView2Environment Environment { get; private set; }
        public string Source { get; private set; }
        // What the BasicAuthenticationRequested handler answered (the proxy credentials), and the
        // state the PermissionRequested handler set for the page's notifications request.
        public CoreWebView2BasicAuthenticationResponse BasicAuthenticationResponse { get; private set; }
        public CoreWebView2PermissionState PermissionState { get; private set; }

        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;
        public event EventHandler<CoreWebView2BasicAuthenticationRequestedEventArgs> BasicAuthenticationRequested;
        public event EventHandler<CoreWebView2PermissionRequestedEventArgs> PermissionRequested;

        void Post(Action action) { ui.BeginInvoke(action); }

        /// <summary>
        /// Whatever the address, loads the page file named by WEBCLIENT_PAGE, or
        /// webclient/index.html beside this assembly, and only uses the address as the document's
        /// URL and Source; WebView2 loads the address itself.
        /// </summary>
        public async void Navigate(string uri)
        {
            int navigation = ++navigations;
            Source = uri;
            engine = null;
            // Asks for credentials once per navigation whenever the arguments name a proxy, with
            // no challenge from any server; WebView2 raises this only when a server or proxy
            // requests authentication.
            if ((Environment?.Options?.AdditionalBrowserArguments ?? "").Contains("--proxy-server"))
                Post(() =>
                {
                    var args = new CoreWebView2BasicAuthenticationRequestedEventArgs();
                    BasicAuthenticationRequested?.Invoke(this, args);
                    BasicAuthenticationResponse = args.Response;
                });
            string page = System.Environment.GetEnvironmentVariable("WEBCLIENT_PAGE")
                ?? Path.Combine(Path.GetDirectoryName(new Uri(typeof(CoreWebView2).Assembly.CodeBase).LocalPath), "webclient", "index.html");
            var service = new JsScriptingService();
            service.External["__webview"] = new Host(this, page);
            var config = Configuration.Default.With(service).WithEventLoop(new UiLoop(Post));
            // The host's script: chrome.webview, console, and the DOM interface for elements such as footer,
            // header and b, to which AngleSharp.Js gives none.
            string boot = "<script>window.chrome={webview:{postMessage:function(o){__webview.post(JSON.stringify(o))}}};"
                + "Object.setPrototypeOf(Object.getPrototypeOf(document.createElement('footer')),HTMLElement.prototype);"
                + "window.console=(function(){var l=function(){__webview.log([].slice.call(arguments).join(' '))};return{log:l,info:l,warn:l,error:l,debug:l}})();</script>";
            IDocument doc;
            try
            {
                string html = File.ReadAllText(page);
                int head = html.IndexOf("<head>") + 1;
                html = html.Insert(head > 0 ? head + 5 : 0, boot);
                doc = await BrowsingContext.New(config).OpenAsync(r => r.Content(html).Address(uri)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("WebView2 stand-in: " + ex.Message);
                return;
            }
            Post(() =>
            {
                if (navigation != navigations) return;
                engine = service.GetOrCreateJint(doc);
                // Raised on every finished load, whether or not the page asks for anything;
                // WebView2 raises it only when the page requests a permission.
                var args = new CoreWebView2PermissionRequestedEventArgs(uri);
                PermissionRequested?.Invoke(this, args);
                PermissionState = args.State;
            });
        }

        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => done.SetResult(ExecuteScript(javaScript)));
            return done.Task;
        }

        // Runs the script now on the calling (UI) thread; answers as ExecuteScriptAsync does.
        public string ExecuteScript(string javaScript)
        {
            if (engine == null) return "null";
            try
            {
                JsValue json = new JsonSerializer(engine).Serialize(engine.Evaluate(javaScript), JsValue.Undefined, JsValue.Undefined);
                return json.IsUndefined() ? "null" : json.ToString();
            }
            catch (Exception ex)
            {
                Log("script error: " + ex.Message);
                return "null";
            }
        }

        static void Log(string text)
        {
            if (System.Environment.GetEnvironmentVariable("WEBCLIENT_LOG") != null) Console.Error.WriteLine("[webclient] " + text);
        }

        // The page's host object `__webview`: chrome.webview.postMessage, console, the account file and the outbox.
        class Host
        {
            readonly CoreWebView2 owner;
            readonly string page;
            internal Host(CoreWebView2 owner, string page) { this.owner = owner; this.page = page; }

            public void post(string json)
            {
                owner.Post(() => owner.WebMessageReceived?.Invoke(owner, new CoreWebView2WebMessageReceivedEventArgs(json ?? "null")));
            }

            public void log(string text) { Log(text); }

            public string account()
            {
                return File.ReadAllText(System.Environment.GetEnvironmentVariable("WEBCLIENT_ACCOUNT")
                    ?? Path.Combine(Path.GetDirectoryName(page), "sample-account.json"));
            }

            public void record(string line)
            {
                string outbox = System.Environment.GetEnvironmentVariable("WEBCLIENT_OUTBOX");
                if (!string.IsNullOrEmpty(outbox)) File.AppendAllText(outbox, line + "\n");
            }
        }

        // AngleSharp's event loop (timers, page tasks) runs as posts to the UI thread.
        class UiLoop : IEventLoop
        {
            readonly Action<Action> post;
            internal UiLoop(Action<Action> post) { this.post = post; }

            public ICancellable Enqueue(Action<CancellationToken> action, TaskPriority priority)
            {
                var entry = new Entry();
                post(() =>
                {
                    if (entry.IsCompleted) return;
                    entry.IsRunning = true;
                    try { action(CancellationToken.None); }
                    catch (Exception ex) { Log(ex.Message); }
                    entry.IsRunning = false;
                    entry.IsCompleted = true;
                });
                return entry;
            }

            public void Spin() { }
            public void CancelAll() { }

            class Entry : ICancellable
            {
                public bool IsCompleted { get; set; }
                public bool IsRunning { get; set; }
                public void Cancel() { IsCompleted = true; }
            }
        }
    }
}
