// Stand-in for CefSharp (Chromium embedded in Windows Forms, not served here):
// the handler interfaces hold only what the stand-in calls; the types that only appear as parameters are empty.
using System;
using System.IO;
using System.Web;

namespace CefSharp
{
    public enum CefErrorCode
    {
        Failed = -2,
        Aborted = -3,
        FileNotFound = -6,
        ConnectionRefused = -102,
        NameNotResolved = -105
    }

    /// <summary>
    /// Only Continue exists here, so its value is 0; CefSharp's own enum also has Cancel and
    /// ContinueAsync, and there Continue is 1.
    /// </summary>
    public enum CefReturnValue
    {
        Continue
    }

    public enum WindowOpenDisposition
    {
        NewForegroundTab
    }

    public enum CefTerminationStatus
    {
    }

    public enum UrlRequestStatus
    {
    }

    public interface IBrowser
    {
    }

    public interface IFrame
    {
    }

    public interface IResponse
    {
    }

    public interface IResponseFilter
    {
    }

    public interface ISslInfo
    {
    }

    public interface IPopupFeatures
    {
    }

    public interface IWindowInfo
    {
    }

    public interface IBrowserSettings
    {
    }

    public interface IDownloadItemCallback
    {
    }

    public interface IAuthCallback : IDisposable
    {
    }

    public interface IRequestCallback : IDisposable
    {
    }

    public interface ISelectClientCertificateCallback : IDisposable
    {
    }

    public class Cookie
    {
    }

    public interface IRequest
    {
        string Url { get; }
    }

    public interface ICallback : IDisposable
    {
        void Continue();
    }

    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }

    public class DownloadItem
    {
        public string SuggestedFileName { get; set; }
        public string FullPath { get; set; }
        public long TotalBytes { get; set; }
        public long ReceivedBytes { get; set; }
        public bool IsComplete { get; set; }
        public bool IsCancelled { get; set; }
    }

    public interface IRequestHandler
    {
        bool OnBeforeBrowse(IWebBrowser browserControl, IBrowser browser, IFrame frame, IRequest request, bool isRedirect);
    }

    public interface ILifeSpanHandler
    {
        bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
    }

    public interface IDownloadHandler
    {
        void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
        void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback);
    }

    public interface IResourceHandler
    {
        Stream Stream { get; }
        string MimeType { get; }
        bool ProcessRequestAsync(IRequest request, ICallback callback);
    }

    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    public class ResourceHandler : IResourceHandler
    {
        public Stream Stream { get; set; }
        public string MimeType { get; set; }

        public ResourceHandler(string mimeType, Stream stream)
        {
            MimeType = mimeType;
            Stream = stream;
        }

        public virtual bool ProcessRequestAsync(IRequest request, ICallback callback)
        {
            callback.Continue();
            return true;
        }

        /// <summary>
        /// Maps through System.Web's MimeMapping, which reads the extension off a file name, so
        /// "htm" without a dot gives application/octet-stream here; CefSharp's own table adds the
        /// missing dot first.
        /// </summary>
        public static string GetMimeType(string extension)
        {
            return MimeMapping.GetMimeMapping(extension);
        }
    }
}
