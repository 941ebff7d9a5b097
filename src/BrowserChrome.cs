/*
 * Wraps a CefSharp ChromiumWebBrowser behind IWebCoreChangable and turns CEF callbacks into this
 * class's own events. ChromeRequestHandler and ChromeDownloadHandler each keep a reference to the
 * owning BrowserChrome. They forward navigation requests to BeforeNavNow and download progress to
 * UpdateDownloadBar, which raise BeforeNav and onDownloadUpdate. URLs on the myapps scheme are
 * served by CustomProtocolSchemeHandler from a Local folder beside the application. The static
 * InitCefSetting registers that scheme, the command-line switches and the proxy in the shared
 * settings, but only if Cef is not yet initialized; each constructor then calls Init to attach the
 * handlers and load events.
 */
using CefSharp;
using CefSharp.WinForms;
using Mxbase.Com;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace GaldaBex
{
    public class BrowserChrome : IWebCoreChangable
    {
        /// <summary>
        /// Carries the URL to BeforeNav subscribers. A subscriber sets stopBrowsing to true to
        /// cancel the navigation, because OnBeforeNav hands that flag back as the result of
        /// OnBeforeBrowse.
        /// </summary>
        public class OnBeforeEventArgs : EventArgs
        {
            private bool _stopBrowsing;
            private string _url;
            public bool stopBrowsing { get => _stopBrowsing; set => _stopBrowsing = value; }
            public string url { get => _url; set => _url = value; }
        }

        /// <summary>
        /// Progress snapshot for onDownloadUpdate subscribers. fileName holds the download's full
        /// path, because UpdateDownloadBar is given DownloadItem.FullPath.
        /// </summary>
        public class OnDownloadUpdateEventArgs : EventArgs
        {
            private long _total;
            private long _received;
            private string _fileName;
            private bool _isFinish;
            private bool _isCancel;
            public long total { get => _total; set => _total = value; }
            public long received { get => _received; set => _received = value; }
            public string fileName { get => _fileName; set => _fileName = value; }
            public bool isFinish { get => _isFinish; set => _isFinish = value; }
            public bool isCancel { get => _isCancel; set => _isCancel = value; }
        }

        /// <summary>
        /// Request callbacks for CEF. Only OnBeforeBrowse consults the owning BrowserChrome. The
        /// other members dispose any callback they receive and return a fixed value.
        /// </summary>
        public class ChromeRequestHandler : IRequestHandler
        {
            private BrowserChrome refChrome = null;
            public ChromeRequestHandler(BrowserChrome refChrome)
            {
                this.refChrome = refChrome;
            }
            #region IRequestHandler
            public bool GetAuthCredentials(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, bool isProxy, string host, int port, string realm, string scheme, CefSharp.IAuthCallback callback)
            {
                // Returning false cancels the authentication request, so the callback is never
                // used and is disposed.
                callback.Dispose();
                return false;
            }

            public CefSharp.IResponseFilter GetResourceResponseFilter(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, CefSharp.IResponse response)
            {
                return null;
            }
            /// <summary>
            /// Whether the browser should navigte to the requested url
            /// </summary>
            /// <param name="browserControl"></param>
            /// <param name="browser"></param>
            /// <param name="frame"></param>
            /// <param name="request"></param>
            /// <param name="isRedirect"></param>
            /// <returns>True to cancel navigation or false to allow it</returns>
            public bool OnBeforeBrowse(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, bool isRedirect)
            {
                Log.DebugPrint("request:" + request.Url);
                // CEF calls this on its own UI thread, so BeforeNav subscribers run there rather
                // than on the WinForms thread. The result is the stopBrowsing flag: true cancels
                // this navigation or redirect, and with no subscriber it stays false and the page
                // loads.
                return refChrome.BeforeNavNow(request.Url);
            }

            public CefSharp.CefReturnValue OnBeforeResourceLoad(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, CefSharp.IRequestCallback callback)
            {
                callback.Dispose();
                // Continue lets the request go ahead at once, so the asynchronous callback is not
                // needed.
                return CefReturnValue.Continue;
            }

            public bool OnCertificateError(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.CefErrorCode errorCode, string requestUrl, CefSharp.ISslInfo sslInfo, CefSharp.IRequestCallback callback)
            {
                callback.Dispose();
                // Returning false cancels the request when its certificate is rejected, instead of
                // continuing.
                return false;
            }

            public bool OnOpenUrlFromTab(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, string targetUrl, CefSharp.WindowOpenDisposition targetDisposition, bool userGesture)
            {
                return false;
            }

            public void OnPluginCrashed(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, string pluginPath)
            {
            }

            public bool OnProtocolExecution(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, string url)
            {
                return false;
            }

            public bool OnQuotaRequest(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, string originUrl, long newSize, CefSharp.IRequestCallback callback)
            {
                callback.Dispose();
                return false;
            }

            public void OnRenderProcessTerminated(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.CefTerminationStatus status)
            {
            }

            public void OnRenderViewReady(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser)
            {
            }

            public void OnResourceLoadComplete(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, CefSharp.IResponse response, UrlRequestStatus status, long receivedContentLength)
            {
            }

            public void OnResourceRedirect(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, CefSharp.IResponse response, ref string newUrl)
            {
            }

            public bool OnResourceResponse(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, CefSharp.IResponse response)
            {
                return false;
            }

            public bool OnSelectClientCertificate(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, CefSharp.ISelectClientCertificateCallback callback)
            {
                callback.Dispose();
                return false;
            }

            public bool CanGetCookies(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request)
            {
                // Cookies are read and stored for every request without filtering.
                return true;
            }

            public bool CanSetCookie(CefSharp.IWebBrowser browserControl, CefSharp.IBrowser browser, CefSharp.IFrame frame, CefSharp.IRequest request, CefSharp.Cookie cookie)
            {
                return true;
            }
            #endregion
        }
        /// <summary>
        /// Serves one myapps request by reading a file from the Local folder into memory. The MIME
        /// type comes from the file's extension.
        /// </summary>
        public class CustomProtocolSchemeHandler : ResourceHandler
        {
            public string frontendFolderPath;
            public CustomProtocolSchemeHandler() : base("text/html",null)
            {
                //The folder where your frontend application is located.
                frontendFolderPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Local\\");

            }
            public override bool ProcessRequestAsync(IRequest request, ICallback callback)
            {
                var uri = new Uri(request.Url);
                //If our url was for https://test.com/index.html then our fileName would equal index.html
                var fileName = uri.AbsolutePath;

                var requestedFilePath = frontendFolderPath + request.Url.Substring("myapps://".Length);
                Log.DebugPrint("requestedFilePath(Exist:"+System.IO.File.Exists(requestedFilePath)+"):" + requestedFilePath);

                // The file is served only if it exists and its fully resolved path still begins
                // with the resolved Local folder. Paths whose .. segments lead outside that folder
                // are therefore refused.
                if (System.IO.File.Exists(requestedFilePath) && System.IO.Path.GetFullPath(requestedFilePath).StartsWith(System.IO.Path.GetFullPath(frontendFolderPath), StringComparison.Ordinal))
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(requestedFilePath);

                    Stream = new System.IO.MemoryStream(bytes);

                    // The extension is taken from the parsed URI path, for example .html for
                    // index.html. GetMimeType turns it into the MimeType reported to CEF.
                    var fileExtension = System.IO.Path.GetExtension(fileName); //.html
                    MimeType = GetMimeType(fileExtension);

                    // Continue tells CEF that Stream and MimeType are ready, and returning true
                    // means this handler serves the request.
                    callback.Continue();
                    return true;
                }
                else
                {
                    // Returning false cancels the request for a missing or out-of-folder file.
                    callback.Dispose();
                    return false;
                }
            }
        }
        public class CustomProtocolSchemeHandlerFactory : ISchemeHandlerFactory
        {
            public const string SchemeName = "myapps";//Use this scheme name in your cefSetting.

            public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
            {
                // A fresh handler is made per request because each holds its own Stream and
                // MimeType.
                var handler = new CustomProtocolSchemeHandler();
                return handler;
            }
        }
        /// <summary>
        /// Starts each download with a save dialog and reports every progress update to the owning
        /// BrowserChrome.
        /// </summary>
        public class ChromeDownloadHandler : IDownloadHandler
        {
            public event EventHandler<DownloadItem> OnBeforeDownloadFired;
            public event EventHandler<DownloadItem> OnDownloadUpdatedFired;

            private BrowserChrome refChrome = null;
            public ChromeDownloadHandler(BrowserChrome refChrome)
            {
                this.refChrome = refChrome;
            }
            public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
            {
                // The callback is used only if CEF has not already disposed it. The using block
                // releases it right after Continue.
                if (!callback.IsDisposed)
                {
                    using (callback)
                    {
                        // Offers the suggested file name and shows the save dialog, so the user
                        // chooses the location.
                        callback.Continue(downloadItem.SuggestedFileName, showDialog: true);
                    }
                }
            }

            public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
            {
                Log.DebugPrint(downloadItem.ReceivedBytes.ToString());
                Log.DebugPrint("Filename:{0}, IsComplete:{1}, IsCancel:{2}, Received:{3}", downloadItem.SuggestedFileName, downloadItem.IsComplete, downloadItem.IsCancelled, downloadItem.ReceivedBytes.ToString());
                // CEF calls this repeatedly while a download runs. Each call passes total and
                // received bytes, the full path and the finish and cancel flags on to raise
                // onDownloadUpdate.
                refChrome.UpdateDownloadBar(downloadItem.TotalBytes, downloadItem.ReceivedBytes, downloadItem.FullPath, downloadItem.IsComplete, downloadItem.IsCancelled);
            }
        }
        /// <summary>
        /// Address under which insertHTML loads its markup.
        /// </summary>
        public const string LOGOUT_URL = "https://logout.go";
        /// <summary>
        /// Address under which the generated load-error page is shown.
        /// </summary>
        public const string ERROR_URL = "https://error.go";
        /// <summary>
        /// Settings handed to Cef.Initialize; assigned only in InitCefSetting.
        /// </summary>
        internal static CefSettings settings = null;
        #region params
        /// <summary>
        /// Proxy for CEF. It is read only in InitCefSetting, so it must be set before that call
        /// initializes Cef.
        /// </summary>
        internal static string proxy;
        #endregion
        /// <summary>
        /// The one CEF control owned by this instance; GetControl returns it for placing in a form.
        /// </summary>
        private ChromiumWebBrowser browser;
        #region BindEvents
        public event EventHandler onNavigate;
        public event EventHandler NavSuccess;
        public event EventHandler NavFail;
        public event EventHandler DocumentCompleted;
        public event EventHandler BeforeNav;
        public event EventHandler onDownloadUpdate;
        public event EventHandler onBeforeDownloadFired;

        #endregion
        #region IWebCoreChangable Interface
        /// <summary>
        /// Starts on about:blank. Init attaches the handlers, so the first navigation is already
        /// reported.
        /// </summary>
        public BrowserChrome()
        {
            browser = new ChromiumWebBrowser("about:blank")
            {
                Dock = DockStyle.Fill,
            };
            Init();
        }
        public BrowserChrome(string url)
        {
            browser = new ChromiumWebBrowser(url)
            {
                Dock = DockStyle.Fill,
            };
            Init();
        }
        public void loginToLobby()
        {
        }

        public void Navigate(string url)
        {
            Log.DebugPrint("BrowserChrome:" + url);
            // Load returns without waiting. The outcome arrives later through BeforeNav,
            // DocumentCompleted or the load-error page.
            browser.Load(url);
        }

        public void Stop()
        {


        }

        public void Dispose()
        {
        }

        public void JavascriptCall(string javascript)
        {
        }

        public void DebugConsole(string message)
        {
            browser.ShowDevTools();
        }

        public void ControllerConfig()
        {
        }

        public void ClearCache()
        {
        }

        public static bool InitCefSetting()
        {
            Mxbase.Com.Log.Print("Init start");
            // Cef can be initialized only once per process. A later call returns true and applies
            // neither these settings nor a changed proxy.
            if (Cef.IsInitialized) return true;
            Mxbase.Com.Log.Print("Inside Init");
            // Flash plugin DLL expected next to the entry assembly; it is passed below as
            // ppapi-flash-path.
            string pepflashDllPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + "\\pepflashplayer.dll";
             settings = new CefSettings()
            {
                CachePath = Mxbase.Com.Log.filePath + "/cache"
            };
            settings.RegisterScheme(new CefCustomScheme
            {
                SchemeName = CustomProtocolSchemeHandlerFactory.SchemeName,
                SchemeHandlerFactory = new CustomProtocolSchemeHandlerFactory(),
                

            });
            settings.LogSeverity = LogSeverity.Disable;
            settings.CefCommandLineArgs.Add("enable-npapi", "1");
            settings.CefCommandLineArgs.Add("enable-media-stream", "enable-media-stream");
            settings.CefCommandLineArgs.Add("ppapi-flash-path", pepflashDllPath);
            settings.CefCommandLineArgs.Add("plugin-policy", "allow");
            settings.CefCommandLineArgs.Add("user-data-dir", "1");
            settings.CefCommandLineArgs.Add("user-gesture-required-for-cross-origin", "1");
            
            // The proxy switch is added only for a non-empty proxy string.
            if (!string.IsNullOrEmpty(proxy))
            {
                settings.CefCommandLineArgs.Add("proxy-server", proxy);
            }
            // Returns whether initialization succeeded; these settings cannot be changed
            // afterwards.
            return Cef.Initialize(settings);
        }
        public bool Init()
        {
            // The handlers get this instance so their callbacks raise this object's events.
            browser.RequestHandler = new ChromeRequestHandler(this);
            browser.DownloadHandler = new ChromeDownloadHandler(this);
            browser.LoadingStateChanged += Browser_LoadingStateChanged;
            browser.LoadError+= Browser_LoadError;
            return true;
        }

        private void Browser_LoadError(object sender, LoadErrorEventArgs e)
        {
            // Aborted loads, such as navigations cancelled through BeforeNav, produce no error
            // page.
            if (e.ErrorCode != CefErrorCode.Aborted)
            {
                string erUrl = this.getUrl();
                // The failing address is logged only after passing through Cdesencrypt.Encrypt in
                // Hex mode, followed by the error code and text.
                Log.Print("Error:" + Cdesencrypt.Encrypt(erUrl, Cdesencrypt.Mode.Hex) + "," + e.ErrorCode + "," + e.ErrorText);

                // Shows the CEF error text over a grey background image that is loaded from the
                // Local folder through the myapps scheme.
                string errhtml = "<html><head></head>" +
                "<body style=\"color:gray;background-color:#363636;background-size:90% auto;background-position:center center;background-repeat:no-repeat;\" " +
                 "background=\"myapps:\\\\ErrorPage\\404_en.jpg\" >" +
                 e.ErrorText + "</body></html>";
               // The page is loaded under ERROR_URL, so getUrl afterwards returns ERROR_URL rather
               // than the failed address.
               insertFakeHTML(errhtml, ERROR_URL);
            }
        }
        private void Browser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // IsLoading turning false marks the end of any load, whether it succeeded or failed.
            // DocumentCompleted therefore also fires after the error page, on the thread that CEF
            // raises this event on.
            if (!e.IsLoading)
            {
                OnDocumentCompleted(e);
            }
        }



        #endregion
        public object GetCore()
        {
            return null;
        }

        public System.Windows.Forms.Control GetControl()
        {
            return browser;
        }
        /// <summary>
        /// Runs the command in the main frame and blocks the caller until the script ends. It
        /// returns the script's value, the string "null" for a null value, or the error message if
        /// the script fails. It returns null if the browser is not ready or the task faulted, and
        /// false if the main frame cannot run JavaScript.
        /// </summary>
        public object JavascriptCall(string command, object[] param)
        {
            if (browser.CanExecuteJavascriptInMainFrame)
            {
                object result = null;
                if (browser.IsBrowserInitialized && !browser.IsDisposed && !browser.Disposing)
                {
                    // The continuation runs on the thread pool, and Wait keeps the method from
                    // returning before result is stored.
                    browser.EvaluateScriptAsync(command, param).ContinueWith(t =>
                    {
                        if (!t.IsFaulted)
                        {
                            var response = t.Result;
                            result = response.Success ? (response.Result ?? "null") : response.Message;
                        }
                    }, TaskScheduler.Default).Wait();
                }
                return result;
            }
            else
            {
                return false;
            }

        }

        public string getUrl()
        {
            return browser.Address;
        }

        public void insertHTML(string html)
        {
            // The markup is loaded under LOGOUT_URL, so Address then reports that URL.
            browser.LoadString(html, LOGOUT_URL);
        }
        public void insertFakeHTML(string html ,string fakeUrl)
        {
            browser.LoadString(html, fakeUrl);
        }
        #region event raisers
        /// <summary>
        /// Raises DocumentCompleted by hand with empty arguments, without any load taking place.
        /// </summary>
        public void DocumentCompletedNow()
        {
            OnDocumentCompleted(new EventArgs());
        }
        private void OnDocumentCompleted(EventArgs e)
        {
            if (DocumentCompleted != null)
                DocumentCompleted(this, e);
        }

        /// <summary>
        /// Called by ChromeRequestHandler for each navigation. stopBrowsing starts false, so
        /// navigation goes ahead unless a subscriber changes it.
        /// </summary>
        public bool BeforeNavNow(string url)
        {

            OnBeforeEventArgs onBeforeEventArgs = new OnBeforeEventArgs();
            onBeforeEventArgs.stopBrowsing = false;
            onBeforeEventArgs.url = url;
            return OnBeforeNav(onBeforeEventArgs);
        }



        /// <summary>
        /// All subscribers share one args object, so whatever stopBrowsing holds after the last
        /// subscriber runs decides the navigation.
        /// </summary>
        public bool OnBeforeNav(OnBeforeEventArgs e)
        {
            if (BeforeNav != null)
                BeforeNav(this, e);
            return e.stopBrowsing;

        }
        public bool UpdateDownloadBar(long total, long received, string filename, bool isComplete, bool isCancel)
        {
            OnDownloadUpdateEventArgs onDownloadUpdateEventArgs = new OnDownloadUpdateEventArgs();
            onDownloadUpdateEventArgs.total = total;
            onDownloadUpdateEventArgs.received = received;
            onDownloadUpdateEventArgs.fileName = filename;
            onDownloadUpdateEventArgs.isFinish = isComplete;
            onDownloadUpdateEventArgs.isCancel = isCancel;
            return OnDownloadUpdate(onDownloadUpdateEventArgs);
        }

        /// <summary>
        /// Returns true only when at least one subscriber received the update.
        /// </summary>
        public bool OnDownloadUpdate(OnDownloadUpdateEventArgs e)
        {
            if (onDownloadUpdate != null)
            {
                onDownloadUpdate(this, e);
                return true;
            }
            else
                return false;

        }
        public void ShowConsole()
        {
            browser.ShowDevTools();
        }
        #endregion
    }
}
