// Stand-in for SHDocVw, Internet Explorer's COM interop (Windows only, not served here):
// the one type that BrowserInternetExplorer names, with no members.
namespace SHDocVw
{
    public interface WebBrowser
    {
    }
}
