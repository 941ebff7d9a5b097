/*
 * Wraps a Windows Forms WebBrowser control behind the IWebCoreChangable interface so callers can
 * drive it and listen to its navigation events. The constructor builds a control that fills its
 * parent and then calls Init. Init sets the control's options and forwards its Navigating,
 * Navigated, DocumentCompleted and FileDownload events to this class's own events.
 */
using System;
using System.Windows.Forms;

namespace GaldaBex
{
    public class BrowserInternetExplorer : IWebCoreChangable
    {

        private WebBrowser browser;
        private SHDocVw.WebBrowser web;



        public BrowserInternetExplorer()
        {
            browser = new WebBrowser()
            {
                Dock = DockStyle.Fill
            };
            
            // Init subscribes to the control's events, so it has to run after the control has been
            // created.
            Init();
        }

        public event EventHandler onNavigate;


        public event EventHandler NavSuccess;

        public event EventHandler NavFail;

        public event EventHandler DocumentCompleted;

        public event EventHandler BeforeNav;

        public event EventHandler onDownloadUpdate;

        public event EventHandler onBeforeDownloadFired;

        public void Navigate(string url)
        {
            browser.Navigate(url);
        }

        public void Stop()
        {
            browser.Stop();
        }

        public void Dispose()
        {
            browser.Dispose();
        }

        public void DebugConsole(string message)
        {
        }

        public void ControllerConfig()
        {
        }

        public void ClearCache()
        {
        }

        public bool Init()
        {

            browser.GoBack();
            browser.ScriptErrorsSuppressed = true;
            browser.IsWebBrowserContextMenuEnabled = false;
            browser.AllowWebBrowserDrop = false;
            browser.WebBrowserShortcutsEnabled = true;
            // Subscribers to BeforeNav receive the target URL in an OnBeforeEventArgs. Whatever
            // stopBrowsing holds after they return becomes e.Cancel, so any one handler can block
            // the navigation.
            browser.Navigating += (s, e) =>
            {
                BrowserChrome.OnBeforeEventArgs onBeforeEventArgs = new BrowserChrome.OnBeforeEventArgs();
                onBeforeEventArgs.url = e.Url.ToString();
                BeforeNav?.Invoke(this, onBeforeEventArgs);
                e.Cancel = onBeforeEventArgs.stopBrowsing;
            };
            browser.Navigated += (s, e) => onNavigate?.Invoke(this, e);
            browser.DocumentCompleted += (s, e) => OnDocumentCompleted(e);
            browser.FileDownload += (s, e) => onBeforeDownloadFired?.Invoke(this, e);
            
            return true;
        }

        public object GetCore()
        {
            return browser;
        }

        public Control GetControl()
        {
            return browser;
        }

        public object JavascriptCall(string command, object[] param)
        {
            // This relies on a document already being loaded, because browser.Document is
            // dereferenced directly.
            return browser.Document.InvokeScript(command, param);
        }

        public string getUrl()
        {
            // The null-conditional returns null instead of throwing when no URL has been loaded
            // yet.
            return browser.Url?.AbsoluteUri;
        }

        public void DocumentCompletedNow()
        {
            // This raises DocumentCompleted on demand with empty EventArgs, through the same path
            // the control's own event takes.
            OnDocumentCompleted(new EventArgs());
        }

        private void OnDocumentCompleted(EventArgs e)
        {
            DocumentCompleted?.Invoke(this, e);
        }

        public void insertHTML(string html)
        {
        }

        public void ShowConsole()
        {
        }

        public void insertFakeHTML(string html, string url)
        {
        }
    }
}
