/*
 * Returns the folder that holds the running process's executable, and falls back to the entry
 * assembly's folder when Path.GetDirectoryName yields null.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace QuaviTro.WebBandit.Common
{
    public static class DirectoryExtensions
    {
        public static string GetApplicationWorkingDirectory()
        {
            return Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) ??
                Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }
    }
}
