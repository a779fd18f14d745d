// Stand-in for Mono's WebKit browser engine (assembly mono-webkit), which Mono's WinForms WebBrowser loads when
// MONO_BROWSER_ENGINE=webkit. Local files and about:blank are loaded into AngleSharp with JavaScript; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AngleSharp;
using AngleSharp.Scripting;
using Jint;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;
using A = AngleSharp.Dom;
using Exception = System.Exception;

#pragma warning disable 67
namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        internal static Exception NS => new NotSupportedException();
        Document doc;
        int navs;

        public bool Load(IntPtr handle, int width, int height) => true;
        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) => throw NS;
        public void Render(string html) => throw NS;
        public void Render(string html, string uri, string contentType) => throw NS;
        public void ExecuteScript(string script) => throw NS;
        public bool Initialized => true;
        public IWindow Window => throw NS;
        public IDocument Document => doc;
        public bool Offline { get => false; set => throw NS; }
        public INavigation Navigation => this;

        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;

        // The page loads off the UI thread; the load events come back on it, like a real engine's.
        public void Go(string url)
        {
            int n = ++navs;
            var ui = SynchronizationContext.Current;
            LoadStarted?.Invoke(this, new LoadStartedEventArgs(url, ""));
            var t = Task.Run(() => Open(url));
            if (ui == null) { t.Wait(); Done(n, url, t.Result); }
            else t.ContinueWith(_ => ui.Post(s => Done(n, url, t.Result), null));
        }

        static Task<A.IDocument> Open(string url)
        {
            var u = new Uri(url);
            string p = u.IsFile ? u.LocalPath.Replace('\\', '/') : null;
            string html = p != null && File.Exists(p) ? File.ReadAllText(p) : "";
            return BrowsingContext.New(Configuration.Default.WithJs()).OpenAsync(r => r.Content(html).Address(url));
        }

        void Done(int n, string url, A.IDocument d)
        {
            if (n != navs) return;
            doc = new Document(d, url);
            LoadCommited?.Invoke(this, new LoadCommitedEventArgs(url));
            LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url));
        }

        public bool Back() => throw NS;
        public bool Forward() => throw NS;
        public void Home() => throw NS;
        // WinForms calls Refresh (a reload) whenever the control's Enabled state changes, e.g. while
        // a modal dialog is open; nothing is drawn, so the loaded page stays and is reported loaded
        // again (WinForms hides the document until a load finishes).
        public void Reload() { if (doc != null) LoadFinished?.Invoke(this, new LoadFinishedEventArgs(doc.Url)); }
        public void Reload(ReloadOption option) => Reload();
        public void Stop() => throw NS;
        public void Go(int index) => throw NS;
        public void Go(int index, bool relative) => throw NS;
        public void Go(string url, LoadFlags flags) => throw NS;
        public bool CanGoBack => throw NS;
        public bool CanGoForward => throw NS;
        public int HistoryCount => throw NS;
    }

    class Node : INode
    {
        internal readonly A.INode N;
        internal Node(A.INode n) { N = n; }
        internal static Exception NS => WebBrowser.NS;
        public override bool Equals(object o) => o is Node x && x.N == N;
        public override int GetHashCode() => N.GetHashCode();

        public INode InsertBefore(INode child, INode refChild) => throw NS;
        public INode ReplaceChild(INode child, INode oldChild) => throw NS;
        public INode RemoveChild(INode child) => throw NS;
        public INode AppendChild(INode child) => throw NS;
        public void FireEvent(string name) => throw NS;
        public void AttachEventHandler(string name, EventHandler h) => throw NS;
        public void DetachEventHandler(string name, EventHandler h) => throw NS;
        public void AttachEventHandler(string name, Delegate h) => throw NS;
        public void DetachEventHandler(string name, Delegate h) => throw NS;
        public IAttributeCollection Attributes => throw NS;
        public INodeList ChildNodes => throw NS;
        public INode FirstChild => throw NS;
        public INode LastChild => throw NS;
        public string LocalName => throw NS;
        public INode Next => throw NS;
        public IDocument Owner => throw NS;
        public INode Parent => throw NS;
        public INode Previous => throw NS;
        public NodeType Type => throw NS;
        public string Value { get => throw NS; set => throw NS; }
        public IntPtr AccessibleObject => throw NS;
        // Nothing raises these: the engine has no input (Mono's element events carry no mouse button anyway).
        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseOver, MouseUp, OnFocus, OnBlur;
    }

    class Element : Node, IElement
    {
        A.IElement E => (A.IElement)N;
        Element(A.IElement e) : base(e) { }
        internal static Element Of(A.IElement e) => e == null ? null : new Element(e);

        public IElement AppendChild(IElement child) => Of((A.IElement)E.AppendChild(((Element)child).E));
        public string GetAttribute(string name) => E.GetAttribute(name) ?? "";
        public void SetAttribute(string name, string value) => E.SetAttribute(name, value);
        public bool HasAttribute(string name) => E.HasAttribute(name);
        public IElementCollection GetElementsByTagName(string name) => new Elements(E.GetElementsByTagName(name));
        public string InnerText { get => E.TextContent; set => E.TextContent = value; }
        public string InnerHTML { get => E.InnerHtml; set => E.InnerHtml = value; }
        public string OuterHTML { get => E.OuterHtml; set => throw NS; }
        public string TagName => E.TagName;

        public void Blur() => throw NS;
        public void Focus() => throw NS;
        public void ScrollIntoView(bool top) => throw NS;
        public IElementCollection All => throw NS;
        public IElementCollection Children => throw NS;
        public int ClientWidth => throw NS;
        public int ClientHeight => throw NS;
        public int ScrollHeight => throw NS;
        public int ScrollWidth => throw NS;
        public int ScrollLeft { get => throw NS; set => throw NS; }
        public int ScrollTop { get => throw NS; set => throw NS; }
        public int OffsetHeight => throw NS;
        public int OffsetWidth => throw NS;
        public int OffsetLeft => throw NS;
        public int OffsetTop => throw NS;
        public IElement OffsetParent => throw NS;
        public string OuterText { get => throw NS; set => throw NS; }
        public string Style { get => throw NS; set => throw NS; }
        public int TabIndex { get => throw NS; set => throw NS; }
        public bool Disabled { get => throw NS; set => throw NS; }
        public Stream ContentStream => throw NS;
    }

    class Elements : ArrayList, IElementCollection
    {
        internal Elements(IEnumerable<A.IElement> es) { foreach (var e in es) Add(Element.Of(e)); }
        IElement IElementCollection.this[int i] { get => (IElement)this[i]; set => throw Node.NS; }
        INode INodeList.this[int i] { get => (INode)this[i]; set => throw Node.NS; }
    }

    class Document : Node, IDocument
    {
        A.IDocument D => (A.IDocument)N;
        internal Document(A.IDocument d, string url) : base(d) { Url = url; }

        public string Url { get; }
        public IElement Body => Element.Of(D.Body);
        public IElement DocumentElement => Element.Of(D.DocumentElement);
        public IElement GetElementById(string id) => Element.Of(D.GetElementById(id));
        public IElementCollection GetElementsByTagName(string name) => new Elements(D.GetElementsByTagName(name));
        public IElement CreateElement(string name) => Element.Of(D.CreateElement(name));
        // No layout, so no element is under any point.
        public IElement GetElement(int x, int y) => null;
        public string Title { get => D.Title; set => throw NS; }

        // Mono passes "eval ('name(args)');". Like IE, a failing script answers null instead of throwing.
        public string InvokeScript(string script)
        {
            try { var v = D.Context.GetService<JsScriptingService>().GetOrCreateJint(D).Evaluate(script); return v.IsUndefined() || v.IsNull() ? null : v.ToString(); }
            catch (Exception) { return null; }
        }

        public IAttribute CreateAttribute(string name) => throw NS;
        public void Write(string text) => throw NS;
        public IElement Active => throw NS;
        public string ActiveLinkColor { get => throw NS; set => throw NS; }
        public IElementCollection Anchors => throw NS;
        public IElementCollection Applets => throw NS;
        public string Background { get => throw NS; set => throw NS; }
        public string BackColor { get => throw NS; set => throw NS; }
        public string Charset { get => throw NS; set => throw NS; }
        public string Cookie { get => throw NS; set => throw NS; }
        public IDocumentType DocType => throw NS;
        public string Domain => throw NS;
        public string ForeColor { get => throw NS; set => throw NS; }
        public IElementCollection Forms => throw NS;
        public IElementCollection Images => throw NS;
        public IDOMImplementation Implementation => throw NS;
        public string LinkColor { get => throw NS; set => throw NS; }
        public IElementCollection Links => throw NS;
        public IStylesheetList Stylesheets => throw NS;
        public string VisitedLinkColor { get => throw NS; set => throw NS; }
        public IWindow Window => throw NS;
        public event EventHandler LoadStopped;
    }
}
