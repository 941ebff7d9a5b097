// Stand-in for CefSharp (Chromium embedded in Windows Forms, not served here): its event arguments and script answer.
using System;

namespace CefSharp
{
    public class LoadErrorEventArgs : EventArgs
    {
        public string FailedUrl { get; set; }
        public CefErrorCode ErrorCode { get; set; }
        public string ErrorText { get; set; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public bool IsLoading { get; set; }
    }

    public class ConsoleMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public object Result { get; set; }
        public string Message { get; set; }
    }
}
