/*
 * Describes a browser engine that the host can swap. Callers drive it through navigation, script
 * calls and HTML insertion, and reach the engine object or its WinForms Control directly. They
 * learn of navigation stages, completion, failure and download progress through plain EventHandler
 * events.
 */
using System;
using System.Windows.Forms;

namespace GaldaBex
{
    public interface IWebCoreChangable
    {
        event EventHandler onNavigate;
        event EventHandler NavSuccess;
        event EventHandler NavFail;
        event EventHandler DocumentCompleted;
        event EventHandler BeforeNav;
        event EventHandler onDownloadUpdate;
        event EventHandler onBeforeDownloadFired;

        void Navigate(string url);
        void Stop();
        void Dispose();
        void DebugConsole(string message);
        void ControllerConfig();
        void ClearCache();
        bool Init();
        object GetCore();
        Control GetControl();
        object JavascriptCall(string command, object[] param);
        string getUrl();
        void DocumentCompletedNow();
        void insertHTML(string html);
        void ShowConsole();
        void insertFakeHTML(string html, string url);
    }
}
