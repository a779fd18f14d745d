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
using Dom = AngleSharp.Dom;
using Exception = System.Exception;

#pragma warning disable 67
namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        internal static Exception NotSupported => new NotSupportedException();
        Document doc;
        int navigations;

        /// <summary>
        /// Ignores the window handle and size and reports success; a real engine would embed its
        /// view in that window.
        /// </summary>
        public bool Load(IntPtr handle, int width, int height) => true;
        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void Render(byte[] data) => throw NotSupported;
        public void Render(string html) => throw NotSupported;
        public void Render(string html, string uri, string contentType) => throw NotSupported;
        public void ExecuteScript(string script) => throw NotSupported;
        public bool Initialized => true;
        public IWindow Window => throw NotSupported;
        public IDocument Document => doc;
        public bool Offline { get => false; set => throw NotSupported; }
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
            int navigation = ++navigations;
            var ui = SynchronizationContext.Current;
            LoadStarted?.Invoke(this, new LoadStartedEventArgs(url, ""));
            var load = Task.Run(() => Open(url));
            // With no synchronisation context, Go blocks until the page is parsed and raises the
            // load events before returning, unlike an engine that loads in the background.
            if (ui == null) { load.Wait(); Done(navigation, url, load.Result); }
            else load.ContinueWith(_ => ui.Post(state => Done(navigation, url, load.Result), null));
        }

        static Task<Dom.IDocument> Open(string url)
        {
            var uri = new Uri(url);
            // Only an existing local file is read; http and any other address, or a missing file,
            // give an empty page at that address instead of being fetched.
            string path = uri.IsFile ? uri.LocalPath.Replace('\\', '/') : null;
            string html = path != null && File.Exists(path) ? File.ReadAllText(path) : "";
            return BrowsingContext.New(Configuration.Default.WithJs()).OpenAsync(r => r.Content(html).Address(url));
        }

        void Done(int navigation, string url, Dom.IDocument loaded)
        {
            if (navigation != navigations) return;
            doc = new Document(loaded, url);
            LoadCommited?.Invoke(this, new LoadCommitedEventArgs(url));
            LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url));
        }

        public bool Back() => throw NotSupported;
        public bool Forward() => throw NotSupported;
        public void Home() => throw NotSupported;
        // WinForms calls Refresh (a reload) whenever the control's Enabled state changes, e.g. while
        // a modal dialog is open; nothing is drawn, so the loaded page stays and is reported loaded
        // again (WinForms hides the document until a load finishes).
        public void Reload() { if (doc != null) LoadFinished?.Invoke(this, new LoadFinishedEventArgs(doc.Url)); }
        public void Reload(ReloadOption option) => Reload();
        public void Stop() => throw NotSupported;
        public void Go(int index) => throw NotSupported;
        public void Go(int index, bool relative) => throw NotSupported;
        public void Go(string url, LoadFlags flags) => throw NotSupported;
        public bool CanGoBack => throw NotSupported;
        public bool CanGoForward => throw NotSupported;
        public int HistoryCount => throw NotSupported;
    }

    class Node : INode
    {
        internal readonly Dom.INode Inner;
        internal Node(Dom.INode inner) { Inner = inner; }
        internal static Exception NotSupported => WebBrowser.NotSupported;
        public override bool Equals(object other) => other is Node node && node.Inner == Inner;
        public override int GetHashCode() => Inner.GetHashCode();

        public INode InsertBefore(INode child, INode refChild) => throw NotSupported;
        public INode ReplaceChild(INode child, INode oldChild) => throw NotSupported;
        public INode RemoveChild(INode child) => throw NotSupported;
        public INode AppendChild(INode child) => throw NotSupported;
        public void FireEvent(string name) => throw NotSupported;
        public void AttachEventHandler(string name, EventHandler handler) => throw NotSupported;
        public void DetachEventHandler(string name, EventHandler handler) => throw NotSupported;
        public void AttachEventHandler(string name, Delegate handler) => throw NotSupported;
        public void DetachEventHandler(string name, Delegate handler) => throw NotSupported;
        public IAttributeCollection Attributes => throw NotSupported;
        public INodeList ChildNodes => throw NotSupported;
        public INode FirstChild => throw NotSupported;
        public INode LastChild => throw NotSupported;
        public string LocalName => throw NotSupported;
        public INode Next => throw NotSupported;
        public IDocument Owner => throw NotSupported;
        public INode Parent => throw NotSupported;
        public INode Previous => throw NotSupported;
        public NodeType Type => throw NotSupported;
        public string Value { get => throw NotSupported; set => throw NotSupported; }
        public IntPtr AccessibleObject => throw NotSupported;
        // Nothing raises these: the engine has no input (Mono's element events carry no mouse button anyway).
        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseOver, MouseUp, OnFocus, OnBlur;
    }

    class Element : Node, IElement
    {
        Dom.IElement InnerElement => (Dom.IElement)Inner;
        Element(Dom.IElement element) : base(element) { }
        internal static Element Of(Dom.IElement element) => element == null ? null : new Element(element);

        public IElement AppendChild(IElement child) => Of((Dom.IElement)InnerElement.AppendChild(((Element)child).InnerElement));
        public string GetAttribute(string name) => InnerElement.GetAttribute(name) ?? "";
        public void SetAttribute(string name, string value) => InnerElement.SetAttribute(name, value);
        public bool HasAttribute(string name) => InnerElement.HasAttribute(name);
        public IElementCollection GetElementsByTagName(string name) => new Elements(InnerElement.GetElementsByTagName(name));
        public string InnerText { get => InnerElement.TextContent; set => InnerElement.TextContent = value; }
        public string InnerHTML { get => InnerElement.InnerHtml; set => InnerElement.InnerHtml = value; }
        public string OuterHTML { get => InnerElement.OuterHtml; set => throw NotSupported; }
        public string TagName => InnerElement.TagName;

        public void Blur() => throw NotSupported;
        public void Focus() => throw NotSupported;
        public void ScrollIntoView(bool top) => throw NotSupported;
        public IElementCollection All => throw NotSupported;
        public IElementCollection Children => throw NotSupported;
        public int ClientWidth => throw NotSupported;
        public int ClientHeight => throw NotSupported;
        public int ScrollHeight => throw NotSupported;
        public int ScrollWidth => throw NotSupported;
        public int ScrollLeft { get => throw NotSupported; set => throw NotSupported; }
        public int ScrollTop { get => throw NotSupported; set => throw NotSupported; }
        public int OffsetHeight => throw NotSupported;
        public int OffsetWidth => throw NotSupported;
        public int OffsetLeft => throw NotSupported;
        public int OffsetTop => throw NotSupported;
        public IElement OffsetParent => throw NotSupported;
        public string OuterText { get => throw NotSupported; set => throw NotSupported; }
        public string Style { get => throw NotSupported; set => throw NotSupported; }
        public int TabIndex { get => throw NotSupported; set => throw NotSupported; }
        public bool Disabled { get => throw NotSupported; set => throw NotSupported; }
        public Stream ContentStream => throw NotSupported;
    }

    class Elements : ArrayList, IElementCollection
    {
        /// <summary>
        /// Copies the matches when built, so later page changes do not show, unlike the live list
        /// getElementsByTagName gives in the DOM.
        /// </summary>
        internal Elements(IEnumerable<Dom.IElement> elements) { foreach (var element in elements) Add(Element.Of(element)); }
        IElement IElementCollection.this[int index] { get => (IElement)this[index]; set => throw Node.NotSupported; }
        INode INodeList.this[int index] { get => (INode)this[index]; set => throw Node.NotSupported; }
    }

    class Document : Node, IDocument
    {
        Dom.IDocument InnerDocument => (Dom.IDocument)Inner;
        internal Document(Dom.IDocument document, string url) : base(document) { Url = url; }

        public string Url { get; }
        public IElement Body => Element.Of(InnerDocument.Body);
        public IElement DocumentElement => Element.Of(InnerDocument.DocumentElement);
        public IElement GetElementById(string id) => Element.Of(InnerDocument.GetElementById(id));
        public IElementCollection GetElementsByTagName(string name) => new Elements(InnerDocument.GetElementsByTagName(name));
        public IElement CreateElement(string name) => Element.Of(InnerDocument.CreateElement(name));
        // No layout, so no element is under any point.
        public IElement GetElement(int x, int y) => null;
        public string Title { get => InnerDocument.Title; set => throw NotSupported; }

        // Mono passes "eval ('name(args)');". Like IE, a failing script answers null instead of throwing.
        public string InvokeScript(string script)
        {
            try { var value = InnerDocument.Context.GetService<JsScriptingService>().GetOrCreateJint(InnerDocument).Evaluate(script); return value.IsUndefined() || value.IsNull() ? null : value.ToString(); }
            catch (Exception) { return null; }
        }

        public IAttribute CreateAttribute(string name) => throw NotSupported;
        public void Write(string text) => throw NotSupported;
        public IElement Active => throw NotSupported;
        public string ActiveLinkColor { get => throw NotSupported; set => throw NotSupported; }
        public IElementCollection Anchors => throw NotSupported;
        public IElementCollection Applets => throw NotSupported;
        public string Background { get => throw NotSupported; set => throw NotSupported; }
        public string BackColor { get => throw NotSupported; set => throw NotSupported; }
        public string Charset { get => throw NotSupported; set => throw NotSupported; }
        public string Cookie { get => throw NotSupported; set => throw NotSupported; }
        public IDocumentType DocType => throw NotSupported;
        public string Domain => throw NotSupported;
        public string ForeColor { get => throw NotSupported; set => throw NotSupported; }
        public IElementCollection Forms => throw NotSupported;
        public IElementCollection Images => throw NotSupported;
        public IDOMImplementation Implementation => throw NotSupported;
        public string LinkColor { get => throw NotSupported; set => throw NotSupported; }
        public IElementCollection Links => throw NotSupported;
        public IStylesheetList Stylesheets => throw NotSupported;
        public string VisitedLinkColor { get => throw NotSupported; set => throw NotSupported; }
        public IWindow Window => throw NotSupported;
        public event EventHandler LoadStopped;
    }
}
