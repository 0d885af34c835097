/*
 * Takes one reading of the machine's physical and virtual memory from the Visual Basic
 * ComputerInfo class and exposes it in bytes, kilobytes, megabytes and gigabytes. Get reads the
 * four byte counts once, then derives each larger unit from the one before it by dividing by 1024,
 * so every unit describes the same reading. The setters are public, so nothing keeps the units in
 * step after Get returns.
 */
namespace QuaviTro.WebBandit.Core
{
    public class Ram
    {
        /// <summary>
        /// Builds a new object on each call, and its values never refresh afterwards, so call Get
        /// again for current figures.
        /// </summary>
        public static Ram Get()
        {
            Microsoft.VisualBasic.Devices.ComputerInfo i = new Microsoft.VisualBasic.Devices.ComputerInfo();

            Ram r = new Ram()
            {
                TotalPhysicalMemoryBytes = i.TotalPhysicalMemory,
                AvailablePhysicalMemoryBytes = i.AvailablePhysicalMemory,
                TotalVirtualMemoryBytes = i.TotalVirtualMemory,
                AvailableVirtualMemoryBytes = i.AvailableVirtualMemory
            };

            // The 1024d divisor turns the ulong into a double before dividing, which keeps
            // fractions: 1536 bytes gives 1.5 KB rather than 1.
            r.TotalPhysicalMemoryKB = r.TotalPhysicalMemoryBytes / 1024d;
            r.AvailablePhysicalMemoryKB = r.AvailablePhysicalMemoryBytes / 1024d;
            r.TotalVirtualMemoryKB = r.TotalVirtualMemoryBytes / 1024d;
            r.AvailableVirtualMemoryKB = r.AvailableVirtualMemoryBytes / 1024d;

            // MB and GB are chained from KB, so 8589934592 bytes gives 8388608 KB, then 8192 MB,
            // then 8 GB.
            r.TotalPhysicalMemoryMB = r.TotalPhysicalMemoryKB / 1024;
            r.AvailablePhysicalMemoryMB = r.AvailablePhysicalMemoryKB / 1024;
            r.TotalVirtualMemoryMB = r.TotalVirtualMemoryKB / 1024;
            r.AvailableVirtualMemoryMB = r.AvailableVirtualMemoryKB / 1024;

            r.TotalPhysicalMemoryGB = r.TotalPhysicalMemoryMB / 1024;
            r.AvailablePhysicalMemoryGB = r.AvailablePhysicalMemoryMB / 1024;
            r.TotalVirtualMemoryGB = r.TotalVirtualMemoryMB / 1024;
            r.AvailableVirtualMemoryGB = r.AvailableVirtualMemoryMB / 1024;

            return r;
        }

        // Bytes
        public ulong AvailableVirtualMemoryBytes { get; set; }
        public ulong TotalVirtualMemoryBytes { get; set; }
        public ulong AvailablePhysicalMemoryBytes { get; set; }
        public ulong TotalPhysicalMemoryBytes { get; set; }

        // Gigabytes
        public double AvailableVirtualMemoryGB { get; set; }
        public double TotalVirtualMemoryGB { get; set; }
        public double AvailablePhysicalMemoryGB { get; set; }
        public double TotalPhysicalMemoryGB { get; set; }

        // Megabytes
        public double AvailableVirtualMemoryMB { get; set; }
        public double TotalVirtualMemoryMB { get; set; }
        public double AvailablePhysicalMemoryMB { get; set; }
        public double TotalPhysicalMemoryMB { get; set; }

        // Kilobytes
        public double AvailableVirtualMemoryKB { get; set; }
        public double TotalVirtualMemoryKB { get; set; }
        public double AvailablePhysicalMemoryKB { get; set; }
        public double TotalPhysicalMemoryKB { get; set; }
    }
}
