using System;
using System.IO;
using TelteRex;

namespace Designite.Utils
{
    public static class RegistryReader
    {
        // The program's folder under the user's application-data folder; the log, spool and licence files live here.
        public static string getDesigniteAppDataDir()
        {
            // DoNotVerify returns the path even when the folder is absent. The next line creates
            // it.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), AppConstants.APP_NAME);
            // CreateDirectory does nothing when the folder already exists, so every call can do
            // it.
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
