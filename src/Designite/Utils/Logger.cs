/*
 * Appends timestamped lines to a log file in the program's app-data folder, through the one
 * instance that getInstance returns. Both log overloads build a line and hand it to Write. Write
 * locks on the instance, so concurrent calls through it append whole lines one at a time.
 */
using System;
using System.IO;

namespace Designite.Utils
{
    public enum LogMsgType
    {
        ERROR, WARNING, INFO
    }

    public enum TelemetrySource
    {
        BE, CONSOLE
    }

    public enum MessageType
    {
        SUMMARY, TREND
    }

    public class Logger
    {
        private const string LOG_FILE = "Wellarex.log";
        private static readonly Logger _instance = new Logger();

        public static Logger getInstance()
        {
            return _instance;
        }

        public void log(string message)
        {
            Write(LogMsgType.INFO + " " + message);
        }

        // Errors also go to standard error, where a console user sees them.
        public void log(string message, LogMsgType type, string details, TelemetrySource source)
        {
            Write(type + " [" + source + "] " + message + " " + details);
            if (type == LogMsgType.ERROR)
                Console.Error.WriteLine(message);
        }

        private void Write(string line)
        {
            lock (this)
            {
                // The folder is looked up, and created if it is absent, on every write. The
                // timestamp is local time in sortable form, to the second.
                File.AppendAllText(Path.Combine(RegistryReader.getDesigniteAppDataDir(), LOG_FILE),
                    DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
            }
        }
    }
}
