/*
 * Two process-wide loggers for the service. LogService appends one time-stamped line per event,
 * tagged with its session, to a log file whose path is rebuilt from the configuration on every
 * write. Formatting errors and write failures are swallowed. DataLogService appends raw lines to
 * files named by the caller, creating their folder first. It lets only one writer at a time work
 * on a path, using a lock object it keeps for each path it has seen.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TViewService
{
    /// <summary>
    /// Writes the service's events, each with its session, to TViewService.log in the data folder.
    /// </summary>
    public class LogService
    {
        private static readonly object _Locker = new object();
        private static LogService _instance;
        public static LogService Instance
        {
            get
            {
                // The lock makes concurrent first calls share one instance. The same _Locker also
                // serialises the writes in LogEvent.
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new LogService();
                    return _instance;
                }
            }
        }

        public string LogFile
        {
            // The two parts are joined by plain concatenation, so dataPath must end with its
            // separator.
            get { return TViewServerConfigurationSys.Instance.dataPath + TViewServerConfigurationSys.Instance.Data.LogFileName; }
        }

        public void LogEvent(long session, string format, params object[] args)
        {
            try
            {
                string text;
                try
                {
                    // With no arguments, the format text is used as is, so braces in a plain
                    // message cannot throw.
                    text = (args == null || args.Length == 0) ? format : string.Format(format, args);
                }
                catch (FormatException)
                {
                    // For example, "{1}" given only one argument throws FormatException; the line
                    // then holds the raw format followed by the arguments, separated by spaces.
                    text = format + " " + string.Join(" ", args);
                }
                lock (_Locker)
                {
                    // A call such as LogEvent(3, "a {0}", 5) writes the current time, then "[3] a
                    // 5".
                    File.AppendAllText(LogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}",
                        DateTime.Now, session, text, Environment.NewLine));
                }
            }
            catch (Exception)
            {
                // logging never stops the caller
            }
        }
    }

    /// <summary>
    /// Appends lines to the download files, one lock per file.
    /// </summary>
    public class DataLogService
    {
        private static readonly object _Locker = new object();
        private static DataLogService _instance;
        public static DataLogService Instance
        {
            get
            {
                lock (_Locker)
                {
                    if (_instance == null)
                        _instance = new DataLogService();
                    return _instance;
                }
            }
        }

        private readonly Dictionary<string, object> fileLocks = new Dictionary<string, object>();

        public void LogData(string path, string line)
        {
            object fileLock;
            lock (fileLocks)
            {
                // The first call for a path string adds its lock, and later calls with the same
                // string reuse it.
                if (!fileLocks.TryGetValue(path, out fileLock))
                    fileLocks[path] = fileLock = new object();
            }
            lock (fileLock)
            {
                // This creates the folder only when it is absent and does nothing otherwise.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                // readers of the month file share it for writing; so does the writer (Mono keeps the first opener's sharing)
                using (StreamWriter writer = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
                {
                    // Every call opens the file, writes one line and closes it again, so the line
                    // is on disk when LogData returns.
                    writer.WriteLine(line);
                }
            }
        }
    }
}
