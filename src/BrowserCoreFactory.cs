/*
 * Picks the browser core behind IWebCoreChangable. CoreType.Chrome yields a BrowserChrome, and any
 * other value, InternetExplorer included, yields a BrowserInternetExplorer.
 */
namespace GaldaBex
{
    public class BrowserCoreFactory
    {
        public enum CoreType
        {
            Chrome,
            InternetExplorer
        };
        /// <summary>
        /// The url reaches only the Chrome core; BrowserInternetExplorer is built without it.
        /// </summary>
        public static IWebCoreChangable GetWebCore(CoreType coreType, string url)
        {
            switch (coreType)
            { 
                case CoreType.Chrome:
                    return new BrowserChrome(url);
                default:
                    break;
            }
            return new BrowserInternetExplorer();
        }
        public static IWebCoreChangable GetWebCore(CoreType coreType)
        {
            switch (coreType)
            {
                case CoreType.Chrome:
                    // A Chrome core created without a URL starts on about:blank.
                    return new BrowserChrome();
                default:
                    break;
            }
            return new BrowserInternetExplorer();
        }
    }
}
