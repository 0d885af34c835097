using System;
using Microsoft.Win32;

namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// Finds the web browser that opens the program's links and galleries.
    /// </summary>
    public static class BrowserHelpers
    {
        /// <summary>
        /// Returns the program of the user's default browser: the open command of the http handler
        /// the user chose, else of the machine's http handler. Without either it returns
        /// "explorer.exe", which hands the address on to whatever opens it.
        /// </summary>
        public static string GetDefaultBrowserPath()
        {
            try
            {
                string progId;
                using (var userChoice = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
                {
                    progId = userChoice == null ? null : userChoice.GetValue("ProgId") as string;
                }

                var path = GetOpenCommandProgram(string.IsNullOrWhiteSpace(progId) ? "http" : progId);
                if (!string.IsNullOrWhiteSpace(path)) return path;
            }
            catch (Exception)
            {
                // An unreadable registry falls back to the shell below.
            }

            return "explorer.exe";
        }

        /// <summary>
        /// The program of a handler's open command, without its arguments. For example,
        /// "\"C:\Browser\browser.exe\" -- \"%1\"" gives "C:\Browser\browser.exe".
        /// </summary>
        private static string GetOpenCommandProgram(string handler)
        {
            using (var command = Registry.ClassesRoot.OpenSubKey(handler + @"\shell\open\command"))
            {
                var text = command == null ? null : command.GetValue(null) as string;
                if (string.IsNullOrWhiteSpace(text)) return null;

                text = text.Trim();
                if (text.StartsWith("\""))
                {
                    var end = text.IndexOf('"', 1);
                    return end > 1 ? text.Substring(1, end - 1) : null;
                }

                var exe = text.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                return exe > 0 ? text.Substring(0, exe + 4) : text.Split(' ')[0];
            }
        }
    }
}
