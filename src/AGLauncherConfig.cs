/*
 * Holds the launcher's start address, title, API version and window size, read from appSettings
 * when the class is first used.
 */
using System.Configuration;

namespace GaldaBex
{
    public static class AGLauncherConfig
    {
        public static string defaultUrl = ConfigurationManager.AppSettings["defaultUrl"];
        public static string title = ConfigurationManager.AppSettings["title"];
        public static string apiVersion = ConfigurationManager.AppSettings["apiVersion"];
        /// <summary>
        /// int.Parse throws on a missing or non-numeric value, so either size setting failing
        /// breaks the first use of the whole class.
        /// </summary>
        public static int width = int.Parse(ConfigurationManager.AppSettings["width"]);
        public static int height = int.Parse(ConfigurationManager.AppSettings["height"]);
    }
}
