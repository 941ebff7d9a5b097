// Stand-in for CefSharp.WinForms (Chromium embedded in Windows Forms, not served here).
// No rendering and no script engine: it fetches the page, asks the handlers as the engine does,
// and shows the address, the title and one link for each <a href> of the page.
using CefSharp.WinForms;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace CefSharp
{
    public interface IWebBrowser
    {
    }

    public static class WebBrowserExtensions
    {
        public static void LoadString(this IWebBrowser browser, string html, string url)
        {
            ((ChromiumWebBrowser)browser).Browse(url, html);
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private class Request : IRequest
        {
            public string Url { get; set; }
        }

        private class Callback : ICallback
        {
            public void Continue()
            {
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// No save dialog here: Continue saves the body at the given path, whatever showDialog says.
        /// </summary>
        private class BeforeDownloadCallback : IBeforeDownloadCallback
        {
            private ChromiumWebBrowser browser;
            private DownloadItem item;
            private byte[] body;

            public BeforeDownloadCallback(ChromiumWebBrowser browser, DownloadItem item, byte[] body)
            {
                this.browser = browser;
                this.item = item;
                this.body = body;
            }

            public bool IsDisposed { get; private set; }

            public void Continue(string downloadPath, bool showDialog)
            {
                File.WriteAllBytes(downloadPath, body);
                item.FullPath = Path.GetFullPath(downloadPath);
                item.ReceivedBytes = body.Length;
                item.IsComplete = true;
                // The handler hears of the download once, already complete and with a null item
                // callback, while CefSharp reports progress through repeated OnDownloadUpdated
                // calls.
                browser.DownloadHandler.OnDownloadUpdated(null, item, null);
            }

            public void Dispose()
            {
                IsDisposed = true;
            }
        }

        private FlowLayoutPanel page = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true, Padding = new Padding(120, 0, 0, 0) };
        private string source = "";

        public string Address { get; private set; }
        public bool IsBrowserInitialized { get; private set; }
        public bool CanExecuteJavascriptInMainFrame { get { return false; } }
        public IRequestHandler RequestHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }

        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;

        public ChromiumWebBrowser(string address)
        {
            Address = address;
            Controls.Add(page);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            IsBrowserInitialized = true;
            Load(Address);
        }

        public void Load(string url)
        {
            Browse(url, null);
        }

        internal void Browse(string url, string html)
        {
            Request request = new Request { Url = url };
            if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, null, null, request, false)) return;
            Address = url;
            if (html == null)
            {
                byte[] body;
                string mimeType;
                string fileName;
                bool attachment = false;
                try
                {
                    Uri uri = new Uri(url);
                    CefCustomScheme scheme = Cef.IsInitialized ? Cef.Settings.Schemes.Find(s => s.SchemeName == uri.Scheme) : null;
                    if (scheme != null)
                    {
                        IResourceHandler handler = scheme.SchemeHandlerFactory.Create(null, null, uri.Scheme, request);
                        if (!handler.ProcessRequestAsync(request, new Callback())) throw new WebException("The " + uri.Scheme + " handler refused " + url);
                        body = ReadAll(handler.Stream);
                        mimeType = handler.MimeType;
                        fileName = Path.GetFileName(uri.AbsolutePath);
                    }
                    else
                    {
                        using (WebResponse response = WebRequest.Create(uri).GetResponse())
                        {
                            body = ReadAll(response.GetResponseStream());
                            mimeType = uri.IsFile ? MimeMapping.GetMimeMapping(uri.LocalPath) : response.ContentType;
                            string disposition = response.Headers["Content-Disposition"] ?? "";
                            fileName = disposition.Contains("filename") ? new System.Net.Mime.ContentDisposition(disposition).FileName : Path.GetFileName(response.ResponseUri.LocalPath);
                            attachment = disposition.StartsWith("attachment");
                        }
                    }
                }
                catch (Exception e)
                {
                    LoadError?.Invoke(this, new LoadErrorEventArgs { FailedUrl = url, ErrorCode = ErrorCodeOf(e), ErrorText = e.Message });
                    return;
                }
                if (attachment || !mimeType.StartsWith("text/"))
                {
                    DownloadItem item = new DownloadItem { SuggestedFileName = fileName, TotalBytes = body.Length };
                    DownloadHandler?.OnBeforeDownload(null, item, new BeforeDownloadCallback(this, item, body));
                    return;
                }
                html = Encoding.UTF8.GetString(body);
            }
            ShowPage(html);
            // Only the end of a load is reported; CefSharp also raises this event with IsLoading
            // true when loading starts.
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs { IsLoading = false });
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static CefErrorCode ErrorCodeOf(Exception e)
        {
            WebException web = e as WebException;
            Exception cause = e.InnerException ?? e;
            if (web != null && web.Status == WebExceptionStatus.ConnectFailure) return CefErrorCode.ConnectionRefused;
            if (web != null && web.Status == WebExceptionStatus.NameResolutionFailure) return CefErrorCode.NameNotResolved;
            if (cause is FileNotFoundException || cause is DirectoryNotFoundException) return CefErrorCode.FileNotFound;
            return CefErrorCode.Failed;
        }

        private void ShowPage(string html)
        {
            source = html;
            string title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value;
            page.Controls.Clear();
            page.Controls.Add(new Label { AutoSize = true, Text = Address + "\n" + WebUtility.HtmlDecode(title) });
            foreach (Match link in Regex.Matches(html, "<a\\s([^>]*)>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                string href = WebUtility.HtmlDecode(Attribute(link.Groups[1].Value, "href"));
                string target = Attribute(link.Groups[1].Value, "target");
                LinkLabel label = new LinkLabel { AutoSize = true, Text = WebUtility.HtmlDecode(link.Groups[2].Value) };
                label.LinkClicked += (s, e) => BeginInvoke((Action)(() => Follow(new Uri(new Uri(Address), href).ToString(), target)));
                page.Controls.Add(label);
            }
        }

        private static string Attribute(string attributes, string name)
        {
            return Regex.Match(attributes, name + "\\s*=\\s*[\"']([^\"']*)", RegexOptions.IgnoreCase).Groups[1].Value;
        }

        private void Follow(string url, string target)
        {
            if (target != "_blank")
            {
                Load(url);
                return;
            }
            bool noJavascriptAccess = false;
            IWebBrowser newBrowser;
            LifeSpanHandler?.OnBeforePopup(this, null, null, url, target, WindowOpenDisposition.NewForegroundTab, true, null, null, null, ref noJavascriptAccess, out newBrowser);
        }

        /// <summary>
        /// Shows the last page's HTML source in a read-only text box, where CefSharp opens
        /// Chromium's DevTools.
        /// </summary>
        public void ShowDevTools()
        {
            Form devTools = new Form { Text = "DevTools - " + Address, Width = 800, Height = 600 };
            devTools.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = source });
            devTools.Show();
        }

        /// <summary>
        /// Never runs the script and returns an already finished task with Success false, while
        /// CefSharp evaluates it in the main frame.
        /// </summary>
        public Task<JavascriptResponse> EvaluateScriptAsync(string script, params object[] args)
        {
            return Task.FromResult(new JavascriptResponse { Success = false, Message = "No script engine in the CefSharp stand-in" });
        }
    }
}
