// Stand-in for CefSharp (Chromium embedded in Windows Forms, not served here):
// Cef.Initialize only keeps the settings; ChromiumWebBrowser serves the registered schemes from them.
using System.Collections.Generic;

namespace CefSharp
{
    public enum LogSeverity
    {
        Disable
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    public class CefSettings
    {
        internal List<CefCustomScheme> Schemes = new List<CefCustomScheme>();
        public string CachePath { get; set; }
        public LogSeverity LogSeverity { get; set; }
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            Schemes.Add(scheme);
        }
    }

    public static class Cef
    {
        internal static CefSettings Settings;
        public static bool IsInitialized { get { return Settings != null; } }

        public static bool Initialize(CefSettings settings)
        {
            Settings = settings;
            return true;
        }
    }
}
