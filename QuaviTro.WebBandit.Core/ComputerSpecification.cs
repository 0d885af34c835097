using System;

namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// What the computer has: its memory, processors and operating system.
    /// </summary>
    public class ComputerSpecification
    {
        /// <summary>
        /// Takes a snapshot when called, like Ram.Get; call again for current figures.
        /// </summary>
        public static ComputerSpecification Get()
        {
            return new ComputerSpecification
            {
                Ram = Ram.Get(),
                ProcessorCount = Environment.ProcessorCount,
                OperatingSystem = Environment.OSVersion.VersionString
            };
        }

        public Ram Ram { get; set; }

        public int ProcessorCount { get; set; }

        public string OperatingSystem { get; set; }
    }
}
