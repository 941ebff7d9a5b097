/*
 * Writes timestamped, levelled log lines to the console and appends them to one file per day under
 * filePath, which defaults to a log folder beside the application. Every public method funnels
 * into Write. The format overloads run string.Format first, so a bad format string throws before
 * anything is written.
 */
using System;
using System.IO;

namespace Mxbase.Com
{
    public static class Log
    {
        public static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
        private static readonly object writeLock = new object();

        public static void Print(string message)
        {
            Write("INFO", message);
        }
        public static void Print(string format, params object[] args)
        {
            Write("INFO", string.Format(format, args));
        }
        public static void DebugPrint(string message)
        {
            Write("DEBUG", message);
        }
        public static void DebugPrint(string format, params object[] args)
        {
            Write("DEBUG", string.Format(format, args));
        }
        public static void Error(string message)
        {
            Write("ERROR", message);
        }
        public static void Exception(Exception e)
        {
            Write("EXCEPTION", e.ToString());
        }

        /// <summary>
        /// 写一行带日期与级别的日志, 到控制台和 filePath 下当天的日志文件
        /// </summary>
        private static void Write(string level, string message)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, message);
            Console.WriteLine(line);
            // The lock serialises directory creation and appends across threads. The console write
            // sits outside it, so console order can differ from file order.
            lock (writeLock)
            {
                Directory.CreateDirectory(filePath);
                // The file's date comes from a second DateTime.Now call, so a line stamped just
                // before midnight can land in the next day's file.
                File.AppendAllText(Path.Combine(filePath, DateTime.Now.ToString("yyyyMMdd") + ".log"), line + Environment.NewLine);
            }
        }
    }
}
