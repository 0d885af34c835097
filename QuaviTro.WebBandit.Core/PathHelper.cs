using System;
using System.IO;
using System.Diagnostics;

namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// Provides helper methods that manage and manipulate paths on the file system.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// Returns the full path of the specified relative file within the application folder.
        /// </summary>
        /// <param name="filename">The short path of the file.</param>
        /// <remarks>The path may be relative to any folder (example Data/Setup.dat);
        /// the application path selects the correct folder.</remarks>
        public static string GetApplicationPath(string filename)
        {
            string path;

            try
            {
                // The folder of the running executable is used, not the working directory, so
                // relative names resolve beside the program however it was started.
                path = Path.GetDirectoryName(
                    Process.GetCurrentProcess().MainModule.FileName) ?? string.Empty;
                return Path.Combine(path, filename);
            }
            catch (Exception)
            {
                // Any failure returns an empty string instead of throwing.
                path = string.Empty;
            }

            return path;
        }
    }
}
