/*
 * Exercises the launcher's windows and browser cores against a small static site written once to a
 * temp folder, driving navigation and popups by calling the browser's handlers directly. Tests
 * open main windows through OpenMainWindow, which records them so Dispose can dispose them
 * together with every game popup and then empty the shared static popup list and layout map.
 * Because that state, the language and the default URL are static, the assembly attribute turns
 * off parallel test runs. The last test starts the whole program on its own STA thread to check
 * the custom scheme once Cef is initialized.
 */
using CefSharp;
using Mxbase.Com;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GaldaBex.Tests
{
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// Built once by the static initializer and shared by every test; the GUID in the folder
        /// name keeps separate runs apart.
        /// </summary>
        private static readonly string site = WriteSite();
        private readonly List<AGLauncherForm> mainWindows = new List<AGLauncherForm>();

        private static string WriteSite()
        {
            string folder = Path.Combine(Path.GetTempPath(), "galdabex-site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "game"));
            File.WriteAllText(Path.Combine(folder, "index.htm"), "<html><head><title>Entrance</title></head><body><a href=\"list.htm\">Enter</a></body></html>");
            File.WriteAllText(Path.Combine(folder, "list.htm"), "<html><head><title>Game hall</title></head><body></body></html>");
            File.WriteAllText(Path.Combine(folder, "game", "loading.htm"), "<html><head><title>Loading</title></head><body></body></html>");
            // Five known bytes, so the download test can check total, received and file content
            // exactly.
            File.WriteAllBytes(Path.Combine(folder, "setup.zip"), new byte[] { 1, 2, 3, 4, 5 });
            return folder;
        }

        private static string Page(string path)
        {
            return new Uri(site + "/").AbsoluteUri + path;
        }

        private AGLauncherForm OpenMainWindow(string url)
        {
            // Set before the form is constructed; the first test expects the new form's browser to
            // be at this address.
            AGLauncherConfig.defaultUrl = url;
            AGLauncherForm form = new AGLauncherForm();
            mainWindows.Add(form);
            form.Show();
            return form;
        }

        private static bool OpenGame(AGLauncherForm main, string query)
        {
            bool noJavascriptAccess = false;
            IWebBrowser newBrowser;
            // Calls the popup hook as Chromium would for a target _blank link opened by a user
            // gesture, passing null for the browser, frame, features, window info and settings.
            return main.Browser.LifeSpanHandler.OnBeforePopup(main.Browser, null, null, Page("game/loading.htm" + query), "_blank", WindowOpenDisposition.NewForegroundTab, true, null, null, null, ref noJavascriptAccess, out newBrowser);
        }

        public void Dispose()
        {
            // Popups come first, then main windows, in Concat order; each form gets
            // isFirstCacheInit set before it is disposed.
            foreach (AGLauncherForm form in AGLauncherForm.gamePopupList.Concat(mainWindows))
            {
                form.isFirstCacheInit = true;
                form.Dispose();
            }
            // Tests that don't navigate back to the entrance leave popups in these static
            // collections, so they are emptied here for the next test.
            AGLauncherForm.gamePopupList.Clear();
            AGLauncherForm.gamePopup.Clear();
        }

        [Fact]
        public void MainWindowTakesItsTitleFromTheSettingsAndLoadsTheDefaultUrlThroughItsRequestHandler()
        {
            AGLauncherForm main = OpenMainWindow(Page("index.htm?lang=th"));

            Assert.Equal("GaldaBex v1.0", main.Text);
            Assert.Equal(Page("index.htm?lang=th"), main.Browser.Address);
            // The language is static on the form class, so it carries into later tests until
            // another URL sets it.
            Assert.Equal("th", AGLauncherForm.lang);
        }

        [Fact]
        public void LobbyNavigationSetsTheLanguageFillsTheScreenOnTheListAndClosesGamesAtTheEntrance()
        {
            AGLauncherForm main = OpenMainWindow(Page("index.htm"));

            // Expects the language from the query and the window sized to its screen's working
            // area as soon as Load returns.
            main.Browser.Load(Page("list.htm?lang=zh_TW"));
            Assert.Equal("zh_TW", AGLauncherForm.lang);
            Assert.Equal(Screen.FromControl(main).WorkingArea, main.Bounds);

            OpenGame(main, "?id=1&code=AGIN");
            AGLauncherForm game = AGLauncherForm.gamePopupList.Single();
            // Returning to the entrance page is expected to dispose every open game window and
            // empty the list.
            main.Browser.Load(Page("index.htm"));
            Assert.True(game.IsDisposed);
            Assert.Empty(AGLauncherForm.gamePopupList);
        }

        [Fact]
        public void GameWindowsFollowTheirLayoutsReuseTheAginWindowAndStopAtThree()
        {
            AGLauncherForm main = OpenMainWindow(Page("list.htm"));

            OpenGame(main, "?id=1&code=AGIN");
            // Popups are keyed by layout; a game whose code is AGIN lands under the AGIN entry.
            AGLauncherForm agin = AGLauncherForm.gamePopup[AGLauncherForm.gameLayout.AGIN];
            Assert.Equal(new Size(1024, 668), agin.Size);
            Assert.Equal(Page("game/loading.htm?id=1&code=AGIN"), agin.Browser.Address);
            // A second AGIN game must reuse the same window rather than open another.
            OpenGame(main, "?id=4&code=AGIN");
            Assert.Same(agin, AGLauncherForm.gamePopupList.Single());

            // Expected sizes: XIN with fullScreen=false is 1034x673, a query with no code is
            // 1034x640, and fullScreen=true fills the working area.
            OpenGame(main, "?id=2&code=XIN&fullScreen=false");
            Assert.Equal(new Size(1034, 673), AGLauncherForm.gamePopupList.Last().Size);
            OpenGame(main, "?lang=zh_TW");
            Assert.Equal(new Size(1034, 640), AGLauncherForm.gamePopupList.Last().Size);
            OpenGame(main, "?id=3&code=XIN&fullScreen=true");
            Assert.Equal(Screen.FromControl(main).WorkingArea, AGLauncherForm.gamePopupList.Last().Bounds);

            // Three windows besides the AGIN one are open, so the fifth request returns true,
            // which in CefSharp cancels the popup, and the count stays at 4.
            Assert.True(OpenGame(main, "?id=5&code=XIN"));
            Assert.Equal(4, AGLauncherForm.gamePopupList.Count);
        }

        [Fact]
        public void AClosedAginWindowIsOpenedAgain()
        {
            AGLauncherForm main = OpenMainWindow(Page("list.htm"));
            OpenGame(main, "?id=1&code=AGIN");
            // Closing leaves the closed form in both the map and the list.
            AGLauncherForm.gamePopup[AGLauncherForm.gameLayout.AGIN].Close();

            OpenGame(main, "?id=1&code=AGIN");

            // The reopened window replaces the map entry, while the list keeps the closed one too,
            // giving 2.
            Assert.False(AGLauncherForm.gamePopup[AGLauncherForm.gameLayout.AGIN].IsDisposed);
            Assert.Equal(2, AGLauncherForm.gamePopupList.Count);
        }

        [Fact]
        public void QuittingAsksFirstAndNoKeepsTheWindowOpen()
        {
            AGLauncherForm main = OpenMainWindow(Page("index.htm"));
            string question = null;
            // Close shows a modal box with its own message loop, so this UI-thread timer polls
            // every 100 ms for the first open form that is not a launcher form, records its
            // caption and clicks No.
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
            answer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is AGLauncherForm));
                if (box == null) return;
                answer.Stop();
                question = box.Text;
                box.Controls.OfType<Button>().Single(b => b.Text == "No").PerformClick();
            };
            answer.Start();

            // Returns only once the timer has answered the box.
            main.Close();

            Assert.Equal("Quit", question);
            Assert.False(main.IsDisposed);
            Assert.True(main.Visible);
        }

        [Fact]
        public void ChromeCoreRaisesItsEventsAndShowsTheErrorPageWithTheUrlOnlyEncryptedInTheLog()
        {
            IWebCoreChangable core = BrowserCoreFactory.GetWebCore(BrowserCoreFactory.CoreType.Chrome, Page("index.htm"));
            List<string> navigations = new List<string>();
            int completed = 0;
            // BeforeNav hands out BrowserChrome.OnBeforeEventArgs, so the handler casts to read
            // the URL.
            core.BeforeNav += (s, e) => navigations.Add(((BrowserChrome.OnBeforeEventArgs)e).url);
            core.DocumentCompleted += (s, e) => completed++;

            core.Navigate(Page("index.htm"));
            Assert.Equal(new[] { Page("index.htm") }, navigations);
            Assert.Equal(1, completed);
            // Added after the first handler, so it sets stopBrowsing last; the core is expected to
            // stay on index.htm when list.htm is refused.
            core.BeforeNav += (s, e) => ((BrowserChrome.OnBeforeEventArgs)e).stopBrowsing = ((BrowserChrome.OnBeforeEventArgs)e).url.Contains("list.htm");
            core.Navigate(Page("list.htm"));
            Assert.Equal(Page("index.htm"), core.getUrl());

            // Nothing listens on port 1, so the load fails with ConnectionRefused.
            string unreachable = "http://localhost:1/index.htm";
            core.Navigate(unreachable);
            Assert.Equal(BrowserChrome.ERROR_URL, core.getUrl());
            // Log.filePath is read as a folder, and all its files are joined so the check doesn't
            // depend on file names.
            string log = string.Concat(Directory.GetFiles(Log.filePath).Select(File.ReadAllText));
            // The failed URL must appear only in Cdesencrypt's hex form, followed by the error
            // code name.
            Assert.Contains("Error:" + Cdesencrypt.Encrypt(unreachable, Cdesencrypt.Mode.Hex) + ",ConnectionRefused", log);
            Assert.DoesNotContain("Error:" + unreachable, log);
        }

        [Fact]
        public void ChromeCoreReportsAFinishedDownload()
        {
            IWebCoreChangable core = BrowserCoreFactory.GetWebCore(BrowserCoreFactory.CoreType.Chrome, Page("index.htm"));
            BrowserChrome.OnDownloadUpdateEventArgs update = null;
            core.onDownloadUpdate += (s, e) => update = (BrowserChrome.OnDownloadUpdateEventArgs)e;

            // Navigating to the zip file is expected to download it and raise the update event.
            core.Navigate(Page("setup.zip"));

            Assert.Equal(5, update.total);
            Assert.Equal(5, update.received);
            Assert.True(update.isFinish);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(update.fileName));
            // The downloaded copy is removed, since it sits outside the temp site folder.
            File.Delete(update.fileName);
        }

        [Fact]
        public void InternetExplorerCoreHasNoUrlBeforeItsFirstPage()
        {
            IWebCoreChangable core = BrowserCoreFactory.GetWebCore(BrowserCoreFactory.CoreType.InternetExplorer);

            // An Internet Explorer core created without a start URL reports null.
            Assert.Null(core.getUrl());
        }

        [Fact]
        public void MyappsSchemeServesTheLocalFolderAfterTheStart()
        {
            // Paths are built by string concatenation, so frontendFolderPath is expected to end
            // with a separator.
            string folder = new BrowserChrome.CustomProtocolSchemeHandler().frontendFolderPath;
            Directory.CreateDirectory(folder + "pages");
            File.WriteAllText(folder + "pages/page.htm", "<html><head><title>Local</title></head></html>");
            // This resolves to a file beside the frontend folder, outside it, which the scheme
            // must refuse.
            File.WriteAllText(folder + "pages/../../outside.htm", "<html><head><title>Outside</title></head></html>");
            AGLauncherConfig.defaultUrl = Page("index.htm");
            // Runs the launcher's entry point on an STA thread, as Windows Forms needs; as a
            // background thread it can't keep the test process alive.
            Thread program = new Thread(() => AppDomain.CurrentDomain.ExecuteAssembly(typeof(AGLauncherForm).Assembly.Location));
            program.SetApartmentState(ApartmentState.STA);
            program.IsBackground = true;
            program.Start();
            AGLauncherForm main = null;
            // Waits up to 30 seconds for the program's first launcher form to get a window handle.
            Assert.True(SpinWait.SpinUntil(() => (main = Application.OpenForms.OfType<AGLauncherForm>().FirstOrDefault()) != null && main.IsHandleCreated, 30000));
            Assert.True(Cef.IsInitialized);

            IWebCoreChangable core = BrowserCoreFactory.GetWebCore(BrowserCoreFactory.CoreType.Chrome, Page("index.htm"));
            // The myapps scheme is expected to serve files from the frontend folder.
            core.Navigate("myapps://pages/page.htm");
            Assert.Equal("myapps://pages/page.htm", core.getUrl());
            core.Navigate("myapps://pages/missing.htm");
            Assert.Equal(BrowserChrome.ERROR_URL, core.getUrl());
            core.Navigate("myapps://pages/../../outside.htm");
            Assert.Equal(BrowserChrome.ERROR_URL, core.getUrl());

            // The form belongs to the program thread, so closing goes through Invoke; Join then
            // waits for the entry point to return.
            main.Invoke((Action)(() =>
            {
                main.isFirstCacheInit = true;
                main.Close();
            }));
            program.Join();
        }
    }
}
