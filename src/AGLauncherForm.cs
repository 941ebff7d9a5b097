/*
 * Hosts a CefSharp Chromium browser in a WinForms window and turns each page's request for a new
 * window into another instance of this form, sized by a layout chosen from the link's query
 * string. The parameterless constructor builds the main window from the configured default URL and
 * adds the request handler, which reports every navigation to ResizeWindows. Popup forms come from
 * the URL constructor alone, so they get neither that handler nor the quit prompt. Two static
 * collections shared by all instances track popups: gamePopupList holds every popup created, and
 * gamePopup keeps one AGIN-code game window for reuse. Navigating the main window to an
 * "index.htm" address closes all listed popups.
 */
using CefSharp;
using CefSharp.WinForms;
using Mxbase.Com;
using Mxbase.Com.BaseUtil;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using GaldaBex.Properties;
using Newtonsoft.Json;

namespace GaldaBex
{
    public partial class AGLauncherForm : Form
    {
        /// <summary>
        /// Created by InitBrowser and docked inside PA_MAIN; another InitBrowser call replaces it
        /// with a new control.
        /// </summary>
        public ChromiumWebBrowser Browser { get; private set; }
        public WebBrowser ieBrowser { get; private set; }
        /// <summary>
        /// Address passed to InitBrowser; StartLoad reloads it and countActivatedGamingWindow reads
        /// its query string.
        /// </summary>
        public string url { get; private set; }
        /// <summary>
        /// Static, so shared by every window: holds the last non-null "lang" query value seen by
        /// ResizeWindows and is kept when later URLs lack one.
        /// </summary>
        public static string lang { get; private set; }
        /// <summary>
        /// The URL constructor sets this to true, and the quit prompt in AGLauncherForm_FormClosing
        /// appears only while it is true.
        /// </summary>
        public bool isEndLoading { get; private set; }
        /// <summary>
        /// When true, closing the main window skips both the quit prompt and Application.Exit; it
        /// defaults to false.
        /// </summary>
        public bool isFirstCacheInit { get; set; }

        /// <summary>
        /// Heights are derived as a fraction of width: AGIN and FullScreen popups use 0.652, XIN
        /// popups 0.65, so a 1000 px wide AGIN window becomes ceil(652.0) = 652 px tall.
        /// </summary>
        public double gameAGINHeightRatio = 0.652;
        public double gameHeightRatio = 0.65;
        public double gameScreenSizeRatio = 0.9;
        /// <summary>
        /// Aspect ratio kept on list.htm pages: after a resize to 1800 px wide the height is set to
        /// ceil(1800 * 10 / 18) = 1000.
        /// </summary>
        public double gameHallWidth = 18;
        public double gameHallHeight = 10;

        /// <summary>
        /// Layout passed to createPopup; FullScreen and Other take the implicit values 2 and 3.
        /// </summary>
        public enum gameLayout
        {
            AGIN = 0,
            XIN = 1,
            FullScreen,
            Other
        }
        /// <summary>
        /// Every popup opened by Popup goes here, including ones later closed; the list is emptied
        /// only when the main window navigates to index.htm.
        /// </summary>
        public static List<AGLauncherForm> gamePopupList = new List<AGLauncherForm>();
        /// <summary>
        /// Only the AGIN key is ever used, so at most one reusable AGIN-code game window is
        /// tracked, whichever layout it was opened with.
        /// </summary>
        public static Dictionary<gameLayout, AGLauncherForm> gamePopup = new Dictionary<gameLayout, AGLauncherForm>();

        /// <summary>
        /// Main-window constructor: the chained URL constructor runs first, then this body adds
        /// title, close handling and the request handler.
        /// </summary>
        public AGLauncherForm() : this(AGLauncherConfig.defaultUrl)
        {
            // Replaces the query-string title set by the chained constructor, e.g. title
            // "Launcher" and apiVersion "2.1" give "Launcher v2.1"; an empty apiVersion adds
            // nothing.
            this.Text = AGLauncherConfig.title + (AGLauncherConfig.apiVersion.Length > 0 ? " v" + AGLauncherConfig.apiVersion : "");
            this.FormClosing += AGLauncherForm_FormClosing;
            this.FormClosed += AGLauncherForm_FormClosed;
            // Only the main window's browser gets this handler, so ResizeWindows reacts to the
            // main window's navigations and never to a popup's.
            RequestEventHandler request = new RequestEventHandler(ResizeWindows);
            Browser.RequestHandler = request;
            this.FormBorderStyle = FormBorderStyle.Sizable;
            
            Log.DebugPrint(">>AGLauncherConfig.defaultUrl:" + AGLauncherConfig.defaultUrl);
        }

        /// <summary>
        /// InitializeComponent must come first because InitBrowser adds the browser into PA_MAIN;
        /// new Uri throws on a relative or malformed address.
        /// </summary>
        public AGLauncherForm(string url)
        {
            InitializeComponent();
            InitBrowser(url);

            Uri uri = new Uri(url);
            isEndLoading = true;
            Log.DebugPrint(">>url:" + url);
            // For "...?title=Lobby" the window caption becomes "Lobby", URL-decoded by
            // ParseQueryString.
            this.Text = HttpUtility.ParseQueryString(uri.Query).Get("title");

            this.ResizeBegin += (s, e) =>
            {
               
            };
            this.ResizeEnd += (s, e) =>
            {
                // Reads the live browser address on every resize end, so the 18:10 ratio applies
                // only while the page is a list.htm page.
                if (Browser.Address.Contains("list.htm")) Height = (int)Math.Ceiling(Width * gameHallHeight / gameHallWidth);
            };
        }
        /// <summary>
        /// Adds a new browser control and routes its new-window requests to this form's Popup
        /// method; any exception is logged rather than rethrown, leaving Browser as it was if the
        /// failure came before the assignment.
        /// </summary>
        private void InitBrowser(string url)
        {
            try
            {
                this.url = url;
                ChromiumWebBrowser browser = new ChromiumWebBrowser(url)
                {
                    Dock = DockStyle.Fill,
                };
                PA_MAIN.Controls.Add(browser);
                Browser = browser;
                LifeSpanHandler lifeSpanHandler = new LifeSpanHandler(Popup) { formToParent = this };
                browser.LifeSpanHandler = lifeSpanHandler;
                browser.LoadError += OnLoadError;
                browser.ConsoleMessage += Browser_ConsoleMessage;
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        /// <summary>
        /// For navigations whose URL contains "forwardGame", loads that URL in a new Chromium
        /// browser instead, then stops and hides the IE control and sets Cancel so the IE
        /// navigation does not proceed.
        /// </summary>
        private void BrowserIE_BeforeNavigate2(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel)
        {
            try
            {
                string url = (string)URL;
                if (url.Contains("forwardGame"))
                {
                    InitBrowser(url);
                    ieBrowser.Stop();
                    ieBrowser.Hide();
                    Cancel = true;
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }
        
        /// <summary>
        /// Reloads the stored url; does nothing if InitBrowser failed before Browser was set.
        /// </summary>
        public void StartLoad()
        {
            if(Browser != null)
                Browser.Load(url);
        }

        /// <summary>
        /// 加载网页_加载开始
        /// </summary>
        private void Browser_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            this.InvokeOnUiThreadIfRequired(() =>
            {

            });
        }
        /// <summary>
        /// 加载网页_加载结束
        /// </summary>
        private void Browser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            this.InvokeOnUiThreadIfRequired(() =>
            {

            });
        }
        /// <summary>
        /// Forwards each page console message to the application log.
        /// </summary>
        private void Browser_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            Log.Print(e.Message);
        }
        /// <summary>
        /// Chooses a layout from three query values: fullScreen containing "true" or "True" selects
        /// FullScreen; otherwise an empty or AGIN code with a numeric id selects AGIN, another code
        /// with a numeric id selects XIN, and the rest fall back to Other. Only empty or AGIN codes
        /// with a numeric id are reused: a live window in gamePopup is restored and focused, and
        /// the new URL is dropped. Example: "?code=AGIN&amp;id=5" twice opens one window, while
        /// "?code=XIN&amp;id=7" twice opens two.
        /// </summary>
        private void Popup(string url)
        {
            Uri uri = new Uri(url);
            string fullScreen = HttpUtility.ParseQueryString(uri.Query).Get("fullScreen");
            string code = HttpUtility.ParseQueryString(uri.Query).Get("code");
            
            // Substring checks, so "TRUE" or "1" do not count as full screen.
            if (fullScreen != null && (fullScreen.Contains("true") || fullScreen.Contains("True")))
            {
                if (code == null || code.Length == 0 || code.Contains("AGIN")|| code.Contains("agin"))
                {
                    string gameId = HttpUtility.ParseQueryString(uri.Query).Get("id");
                    int number = 0;
                    // In the full-screen branch an empty or AGIN code whose id is missing or not
                    // an integer opens no window at all.
                    if (gameId != null && int.TryParse(gameId, out number))
                    {
                        if (gamePopup.ContainsKey(gameLayout.AGIN))
                        {
                            AGLauncherForm lastCurrentPopup = null;
                            if (gamePopup.TryGetValue(gameLayout.AGIN, out lastCurrentPopup))
                            {
                                // Closed forms stay in the dictionary, so a disposed entry is
                                // replaced with a new window instead of being focused.
                                if (lastCurrentPopup.IsDisposed)
                                {
                                    AGLauncherForm currentPopup = createPopup(gameLayout.FullScreen, url);
                                    // Remove comes before Add because Dictionary.Add throws when
                                    // the key is already present.
                                    gamePopup.Remove(gameLayout.AGIN);
                                    gamePopup.Add(gameLayout.AGIN, currentPopup);
                                    gamePopupList.Add(currentPopup);
                                    currentPopup.Show();
                                }
                                else
                                {
                                    // A minimized window is restored first so that focusing it
                                    // brings it into view.
                                    if (lastCurrentPopup.WindowState == FormWindowState.Minimized)
                                    {
                                        lastCurrentPopup.WindowState = FormWindowState.Normal;
                                    }
                                    lastCurrentPopup.Focus();
                                }
                            }
                            else
                            {
                                AGLauncherForm currentPopup = createPopup(gameLayout.FullScreen, url);
                                gamePopup.Add(gameLayout.AGIN, currentPopup);
                                gamePopupList.Add(currentPopup);
                                currentPopup.Show();
                            }
                        }
                        else
                        {
                            AGLauncherForm currentPopup = createPopup(gameLayout.FullScreen, url);
                            gamePopup.Add(gameLayout.AGIN, currentPopup);
                            gamePopupList.Add(currentPopup);
                            currentPopup.Show();
                        }
                    }
                }
                else
                {
                    // Full-screen windows with any other code are always new and never entered in
                    // gamePopup.
                    AGLauncherForm currentPopup = createPopup(gameLayout.FullScreen, url);
                    gamePopupList.Add(currentPopup);
                    currentPopup.Show();
                }
            }
            else if (code == null || code.Length == 0 || code.Contains("AGIN") || code.Contains("agin"))
            {
                string gameId = HttpUtility.ParseQueryString(uri.Query).Get("id");
                int number = 0;
                if (gameId != null && int.TryParse(gameId, out number))
                {
                    if (gamePopup.ContainsKey(gameLayout.AGIN))
                    {
                        AGLauncherForm lastCurrentPopup = null;
                        if (gamePopup.TryGetValue(gameLayout.AGIN, out lastCurrentPopup))
                        {
                            if (lastCurrentPopup.IsDisposed)
                            {
                                AGLauncherForm currentPopup = createPopup(gameLayout.AGIN, url);
                                gamePopup.Remove(gameLayout.AGIN);
                                gamePopup.Add(gameLayout.AGIN, currentPopup);
                                gamePopupList.Add(currentPopup);
                                currentPopup.Show();
                            }
                            else
                            {
                                if (lastCurrentPopup.WindowState == FormWindowState.Minimized)
                                {
                                    lastCurrentPopup.WindowState = FormWindowState.Normal;
                                }
                                lastCurrentPopup.Focus();
                            }
                        }
                        else
                        {
                            AGLauncherForm currentPopup = createPopup(gameLayout.AGIN, url);
                            gamePopup.Add(gameLayout.AGIN, currentPopup);
                            gamePopupList.Add(currentPopup);
                            currentPopup.Show();
                        }
                    }
                    else
                    {
                        AGLauncherForm currentPopup = createPopup(gameLayout.AGIN, url);
                        gamePopup.Add(gameLayout.AGIN, currentPopup);
                        gamePopupList.Add(currentPopup);
                        currentPopup.Show();
                    }
                }
                else
                {
                    // An empty or AGIN code without a numeric id is treated as an ordinary page:
                    // Other layout and no reuse.
                    AGLauncherForm currentPopup = createPopup(gameLayout.Other, url);
                    gamePopupList.Add(currentPopup);
                    currentPopup.Show();
                }
            }
            else
            {
                // Any remaining code: a numeric id gives an XIN game window, otherwise an Other
                // window; both are always new.
                string gameId = HttpUtility.ParseQueryString(uri.Query).Get("id");
                int number = 0;
                if (gameId != null && int.TryParse(gameId, out number))
                {
                    AGLauncherForm currentPopup = createPopup(gameLayout.XIN, url);
                    gamePopupList.Add(currentPopup);
                    currentPopup.Show();
                }
                else
                {
                    AGLauncherForm currentPopup = createPopup(gameLayout.Other, url);
                    gamePopupList.Add(currentPopup);
                    currentPopup.Show();
                }
            }
        }
        /// <summary>
        /// Builds the popup through the URL constructor, so it has the Chromium browser and popup
        /// routing but no quit prompt or request handler. A configured width or height of 0 leaves
        /// the designer's default size in place.
        /// </summary>
        private AGLauncherForm createPopup(gameLayout layout, string urlToPopup)
        {
            AGLauncherForm form = new AGLauncherForm(urlToPopup);
            Screen scr = Screen.FromControl(form);
            Rectangle wr = scr.WorkingArea;

            switch(layout)
            {
                case gameLayout.AGIN:
                    if (AGLauncherConfig.width != 0) form.Width = AGLauncherConfig.width;
                    // The configured height only acts as a switch; the height is derived from
                    // width, e.g. width 1280 gives ceil(1280 * 0.652) = 835.
                    if (AGLauncherConfig.height != 0) form.Height =(int)Math.Ceiling(form.Width * gameAGINHeightRatio);
                    form.CenterToScreen();
                    // Re-applies the ratio after every manual resize, so only the width a user
                    // drags is kept.
                    form.ResizeEnd += (s, e) =>
                    {
                        form.Height = (int)Math.Ceiling(form.Width * gameAGINHeightRatio);
                    };
                    break;
                case gameLayout.FullScreen:
                    // Starts filling the screen's working area, but after any manual resize the
                    // height is recomputed from width with the AGIN ratio, e.g. 1920 wide becomes
                    // 1252 tall.
                    form.Width = wr.Width;
                    form.Height = wr.Height;
                    form.Location = scr.WorkingArea.Location;
                    form.ResizeEnd += (s, e) =>
                    {
                        form.Height = (int)Math.Ceiling(form.Width * gameAGINHeightRatio);
                    };
                    break;
                case gameLayout.XIN:
                    // Ten pixels wider than configured: a configured width of 1000 gives 1010, and
                    // height ceil(1010 * 0.65) = 657.
                    if (AGLauncherConfig.width != 0) form.Width = AGLauncherConfig.width+10;
                    if (AGLauncherConfig.height != 0) form.Height = (int)Math.Ceiling(form.Width * gameHeightRatio);
                    form.CenterToScreen();
                    form.ResizeEnd += (s, e) =>
                    {
                        form.Height = (int)Math.Ceiling(form.Width * gameHeightRatio);
                    };
                    break;
                // Other pages use the configured size directly and have no ratio enforced on
                // resize.
                default:
                    if (AGLauncherConfig.width != 0) form.Width = AGLauncherConfig.width + 10;
                    if (AGLauncherConfig.height != 0) form.Height = AGLauncherConfig.height;
                    form.CenterToScreen();
                    break;
            }

            return form;
        }

        /// <summary>
        /// Runs on the UI thread for each navigation the main browser reports; it records the
        /// language, maximizes to the working area for list.htm pages and closes all popups for
        /// index.htm pages.
        /// </summary>
        private void ResizeWindows(string url)
        {
            Uri uri = new Uri(url);
            string langTemp = HttpUtility.ParseQueryString(uri.Query).Get("lang");
            if (langTemp != null)
            {
                lang = langTemp;
            }
            if (url.Contains("list.htm"))
            {
                Screen scr = Screen.FromControl(this);
                Rectangle wr = scr.WorkingArea;
                this.Width = wr.Width;
                this.Height = wr.Height;
                this.Location = scr.WorkingArea.Location;
            }
            if (url.Contains("index.htm"))
            {
                // Popups have no FormClosing handler, so each closes without a prompt; disposed
                // ones are skipped because Close on a disposed form throws.
                foreach (AGLauncherForm form in gamePopupList)
                {
                    if (!form.IsDisposed)
                    {
                        form.Close();
                    }
                }
                // Clearing drops the closed forms from the list; gamePopup keeps its entry, which
                // Popup later finds disposed and replaces.
                gamePopupList.Clear();
                
            }
        }
        
        /// <summary>
        /// Logs the failed URL, error code and error text on separate lines.
        /// </summary>
        private void OnLoadError(object sender, LoadErrorEventArgs args)
        {
            string errMsg = string.Format("url: {0}\ncode: {1}\nmessage: {2}", args.FailedUrl, args.ErrorCode, args.ErrorText);
            Log.Error(errMsg);
        }
        /// <summary>
        /// Counts popups that are still open and whose URL carries an id or a code query value of
        /// any kind; OnBeforePopup compares it with 3.
        /// </summary>
        private static int countActivatedGamingWindow()
        {
            int i = 0;
            foreach(AGLauncherForm formTemp in gamePopupList)
            {
                if (!formTemp.IsDisposed)
                {
                    Uri urlTemp = new Uri(formTemp.url);
                    string gameId = HttpUtility.ParseQueryString(urlTemp.Query).Get("id");
                    string code = HttpUtility.ParseQueryString(urlTemp.Query).Get("code");
                    if (gameId != null || code != null) i++;
                }
            }
            return i;
        }

        /// <summary>
        /// Subscribed only by the main-window constructor. Answering No in the prompt sets
        /// e.Cancel, so the window stays open.
        /// </summary>
        private void AGLauncherForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!isFirstCacheInit)
            {
                if (!isEndLoading) return;
                DialogResult quitResult = MessageBox.Show(strings.StrQuitMessage, strings.StrQuit, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                e.Cancel = quitResult == DialogResult.No;
            }
            
        }
        /// <summary>
        /// Application.Exit closes every open form, so closing the main window also ends all
        /// popups.
        /// </summary>
        private void AGLauncherForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!isFirstCacheInit)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// 显示开发工具
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Wired to both the "Dev Info" button (button3) and this handler name; opens the
            // Chromium developer tools for this window's browser.
            Browser.ShowDevTools();
        }
        private void button1_Click_1(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// 执行JS函数
        /// </summary>
        private async void button2_Click(object sender, EventArgs e)
        {
            // Closes the window only when the script evaluates to the boolean true; any other
            // result leaves it open.
            var response = await Browser.EvaluateScriptAsync("Date()");
            object result = response.Result;
            if (result is bool && (bool)result)
            {
                Close();
            }
        }

        /// <summary>
        /// Set on every browser by InitBrowser; it intercepts requests to open new windows and
        /// hands the URL to the owning form's Popup method instead.
        /// </summary>
        public class LifeSpanHandler : ILifeSpanHandler
        {
            private Action<string> openNewBrowser;
            public AGLauncherForm formToParent;

            public LifeSpanHandler(Action<string> openNewBrowser)
            {
                this.openNewBrowser = openNewBrowser;
            }

            /// <summary>
            /// Returning false lets the browser close in the default way.
            /// </summary>
            public bool DoClose(IWebBrowser browserControl, IBrowser browser)
            {
                return false;
            }

            public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
            {
            }

            public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
            {
            }

            /// <summary>
            /// Returning true stops CEF from creating its own window. With three or more open game
            /// popups, a link to "/game/loading.htm" is blocked entirely; any other link is passed
            /// to openNewBrowser on the UI thread, where a form of this type opens it.
            /// </summary>
            public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
            {
                int activeCount = countActivatedGamingWindow();
                ChromiumWebBrowser chromiumWebBrowser = (ChromiumWebBrowser)browserControl;
                // Parses the opener's current address to read its "lang" value.
                Uri uri = new Uri(chromiumWebBrowser.Address);
                if (activeCount >= 3 && targetUrl.Contains("/game/loading.htm"))
                {
                    string langTemp = HttpUtility.ParseQueryString(uri.Query).Get("lang");
                    string message = strings.StrTooManyWindows;
                    Console.WriteLine("lang:{0}", langTemp);
                    if (langTemp == null)
                    {
                        if (AGLauncherForm.lang != null && AGLauncherForm.lang.Contains("TW"))
                        {
                            message = strings.StrTooManyWindows;
                        }
                        else
                        {
                            message = strings.StrTooManyWindows;
                        }
                    }
                    else
                    {
                        if (langTemp.Contains("zh_TW"))
                        {
                            message = strings.StrTooManyWindows;
                        }
                        else
                        {
                            message = strings.StrTooManyWindows;
                        }
                    }
                    formToParent.InvokeOnUiThreadIfRequired(() =>
                    {
                        Console.WriteLine("formToParent");
                    });
                    newBrowser = null;
                    return true;
                }

                // Without a callback, returning false lets CEF open the popup itself.
                newBrowser = null;
                if (openNewBrowser == null) return false;
                // The callback creates WinForms windows, so it is marshalled onto the control's UI
                // thread.
                chromiumWebBrowser.InvokeOnUiThreadIfRequired(() =>
                {
                    ChromiumWebBrowser chromiumBrowser = new ChromiumWebBrowser(targetUrl) { LifeSpanHandler = this };
                    openNewBrowser(targetUrl);
                });
                return true;
            }
        }

        /// <summary>
        /// Only OnBeforeBrowse adds behaviour; every other member returns a default (false, null or
        /// Continue) so requests proceed as CEF would handle them.
        /// </summary>
        public class RequestEventHandler : IRequestHandler
        {
            private Action<string> readUrl;

            public RequestEventHandler(Action<string> readUrl)
            {
                this.readUrl = readUrl;
            }

            public bool GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, IFrame frame, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
            {
                return false;
            }

            public IResponseFilter GetResourceResponseFilter(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
            {
                return null;
            }

            /// <summary>
            /// Passes each navigation's URL to readUrl on the UI thread and returns false so the
            /// navigation itself continues; an exception from marshalling the call is logged, not
            /// rethrown.
            /// </summary>
            public bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, bool isRedirect)
            {
                ChromiumWebBrowser chromiumWebBrowser = (ChromiumWebBrowser)browserControl;
                string requestedUrl = request.Url;
                try
                {
                    chromiumWebBrowser.InvokeOnUiThreadIfRequired(() =>
                    {
                        readUrl(requestedUrl);
                    });
                }
                catch (Exception e)
                {
                    Log.Print("OnBeforeBrowse Error:{0}", e.Message);
                }
                return false;
            }

            public CefReturnValue OnBeforeResourceLoad(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
            {
                return CefReturnValue.Continue;
            }

            public bool OnCertificateError(IWebBrowser browserControl, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
            {
                return false;
            }

            public bool OnOpenUrlFromTab(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
            {
                return false;
            }

            public void OnPluginCrashed(IWebBrowser browserControl, IBrowser browser, string pluginPath)
            {
            }

            public bool OnProtocolExecution(IWebBrowser browserControl, IBrowser browser, string url)
            {
                return false;
            }

            public bool OnQuotaRequest(IWebBrowser browserControl, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
            {
                return false;
            }

            public void OnRenderProcessTerminated(IWebBrowser browserControl, IBrowser browser, CefTerminationStatus status)
            {
            }

            public void OnRenderViewReady(IWebBrowser browserControl, IBrowser browser)
            {
            }

            public void OnResourceLoadComplete(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
            {
            }

            public void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, ref string newUrl)
            {
            }

            public bool OnResourceResponse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response)
            {
                return false;
            }

            public void OnResourceRedirect(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl)
            {
            }

            public bool OnSelectClientCertificate(IWebBrowser browserControl, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
            {
                return false;
            }
        }
    }
}
