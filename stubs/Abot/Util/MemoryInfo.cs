// Stand-in for the Abot web crawler, which no registry serves: only the members this tree calls, written from its callers.
using System.Diagnostics;

namespace Abot.Util
{
    /// <summary>
    /// Memory use of this process, for the before and after figures of a crawl.
    /// </summary>
    internal static class MemoryInfo
    {
        internal static int CurrentUsageInMb()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                return (int)(process.WorkingSet64 / (1024 * 1024));
            }
        }
    }
}
