using System;
using System.IO;

namespace MireNia.ClassContent
{
    /// <summary>
    /// Error log of the add-in: one line per entry, appended to MireNia.log in the user's local
    /// application data folder (a place the add-in can write to wherever ETS installed it).
    /// </summary>
    public static class WriteLog
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// Full path of the log file, e.g. C:\Users\name\AppData\Local\MireNia\MireNia.log.
        /// </summary>
        private static readonly string LogFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MireNia", "MireNia.log");

        /// <summary>
        /// Appends "time  title  message" as one line. The callers log from catch blocks, also on
        /// worker threads, so the write is serialised and a failure to write is swallowed.
        /// </summary>
        /// <param name="title">where the entry comes from, e.g. "Save a project"</param>
        /// <param name="message">what happened, usually the exception message</param>
        public static void WritingLog(string title, string message)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}{3}",
                DateTime.Now, title, message, Environment.NewLine);
            lock (_lock)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                    File.AppendAllText(LogFilePath, line);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
