using System;
using System.IO;

namespace Torritix.CommandPowerManager.Tests
{
    /// <summary>
    /// An SMBIOS dump in a temporary file, named in the environment variable that the WMI stand-in
    /// reads (TORRITIX_SMBIOS_DUMP) until it is disposed
    /// </summary>
    internal sealed class SmbiosDumpFile : IDisposable
    {
        private const string DumpVariable = "TORRITIX_SMBIOS_DUMP";

        private readonly string _previousDump = Environment.GetEnvironmentVariable(DumpVariable);
        private readonly string _file = Path.Combine(Path.GetTempPath(), "cpm-smbios-" + Guid.NewGuid().ToString("N") + ".bin");

        /// <summary>
        /// Writes the tables one after another and names the file in the environment
        /// </summary>
        /// <param name="tables">Tables as SmbiosDump builds them</param>
        internal SmbiosDumpFile(params byte[][] tables)
        {
            Bytes = SmbiosDump.Join(tables);
            File.WriteAllBytes(_file, Bytes);
            Environment.SetEnvironmentVariable(DumpVariable, _file);
        }

        /// <summary>
        /// The dump as written
        /// </summary>
        internal byte[] Bytes { get; }

        /// <summary>
        /// Names the previous dump again and removes the file
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable(DumpVariable, _previousDump);
            File.Delete(_file);
        }
    }
}
