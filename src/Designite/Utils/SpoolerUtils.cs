/*
 * Builds the header fields that telemetry messages share, and appends finished messages one per
 * line to the spool file under a lock held across the process.
 */
using System;
using System.IO;
using TelteRex;

namespace Designite.Utils
{
    // Messages wait in the spool file of the app-data folder; uploading them is not this program's part.
    public static class SpoolerUtils
    {
        public const string SPOOL_FILE = "Wellarex.spool";
        private static readonly object _spoolLock = new object();

        public static string GetMsgRequiredParts(string name, string type, string source)
        {
            // Fields are comma-separated KEY=value pairs, so any comma in the name becomes a
            // semicolon to keep it one field. TIME is UTC in round-trip format.
            return "APP=" + AppConstants.APP_NAME + ",VER=" + AppConstants.APP_VERSION + ",TYPE=" + type + ",SRC=" + source
                + ",TIME=" + DateTime.UtcNow.ToString("o") + ",NAME=" + name.Replace(",", ";");
        }

        public static void sendMessage(string message)
        {
            lock (_spoolLock)
            {
                File.AppendAllText(Path.Combine(RegistryReader.getDesigniteAppDataDir(), SPOOL_FILE), message + Environment.NewLine);
            }
        }
    }
}
