/*
 * Calls BrowserChrome.InitCefSetting before running the launcher form's message loop on an STA
 * thread.
 */
using System;
using System.Windows.Forms;

namespace GaldaBex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            BrowserChrome.InitCefSetting();
            Application.Run(new AGLauncherForm());
        }
    }
}
