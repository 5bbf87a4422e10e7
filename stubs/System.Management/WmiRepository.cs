/*
 * Stands in for the WMI repository of Windows: the classes, and their instances, that the core
 * library reads, answered from this machine each time they are asked for.
 *   root\wmi     MSSmBios_RawSMBiosTables  Size, SMBiosData: the raw SMBIOS structure table (the bytes
 *                                          Windows gives in SMBiosData) read from the dump file that
 *                                          the environment variable TORRITIX_SMBIOS_DUMP names; no
 *                                          instance when no dump is named.
 *   root\CIMV2   Win32_BIOS                SMBIOSBIOSVersion (type 0 BIOS version), SerialNumber (type 1
 *                                          serial number)
 *                Win32_ComputerSystem      Model (type 1 product name)
 *                Win32_OperatingSystem     Caption (PRETTY_NAME of /etc/os-release), LastBootUpTime
 *                                          (btime of /proc/stat, as a DMTF time), Primary
 * The firmware values come from the SMBIOS dump when one is named (it stands for the machine's
 * firmware) and else, or when the dump lacks the string, from /sys/class/dmi/id. The BIOS interface
 * classes (WMI_Query, BDat, BFn) are not there, as on a machine without that BIOS interface.
 * Queries take the form SELECT * | property, ... FROM class [WHERE property = value].
 */
namespace System.Management
{
    #region

    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    #endregion

    /// <summary>
    /// Classes and instances served to the queries, by namespace
    /// </summary>
    internal static class WmiRepository
    {
        #region Constants

        /// <summary>
        /// Environment variable naming the SMBIOS dump file
        /// </summary>
        private const string SMBIOS_DUMP_VARIABLE = "TORRITIX_SMBIOS_DUMP";

        private const string DMI_FOLDER = "/sys/class/dmi/id";
        private const byte SMBIOS_TYPE_BIOS_INFORMATION = 0;
        private const byte SMBIOS_TYPE_SYSTEM_INFORMATION = 1;
        private const byte SMBIOS_TYPE_END_OF_TABLE = 127;

        #endregion

        #region Fields

        private static readonly Regex _queryPattern = new Regex(
            @"^\s*select\s+(?<properties>\*|\w+(\s*,\s*\w+)*)\s+from\s+(?<class>\w+)(\s+where\s+(?<property>\w+)\s*=\s*(?<value>'[^']*'|""[^""]*""|\w+))?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        private static readonly Dictionary<string, Dictionary<string, WmiClass>> _namespaces =
            new Dictionary<string, Dictionary<string, WmiClass>>(StringComparer.OrdinalIgnoreCase)
            {
                {
                    @"root\wmi", new Dictionary<string, WmiClass>(StringComparer.OrdinalIgnoreCase)
                    {
                        { "MSSmBios_RawSMBiosTables", new WmiClass(GetRawSmbiosTables, "Size", "SMBiosData") }
                    }
                },
                {
                    @"root\cimv2", new Dictionary<string, WmiClass>(StringComparer.OrdinalIgnoreCase)
                    {
                        { "Win32_BIOS", new WmiClass(GetBios, "SMBIOSBIOSVersion", "SerialNumber") },
                        { "Win32_ComputerSystem", new WmiClass(GetComputerSystem, "Model") },
                        { "Win32_OperatingSystem", new WmiClass(GetOperatingSystem, "Caption", "LastBootUpTime", "Primary") }
                    }
                }
            };

        #endregion

        #region Internal methods

        /// <summary>
        /// Runs a WQL query in a namespace
        /// </summary>
        /// <param name="namespacePath">Namespace path, with / or \</param>
        /// <param name="query">WQL query</param>
        /// <returns>The selected instances, carrying the selected properties</returns>
        internal static List<ManagementObject> Query(string namespacePath, string query)
        {
            Match match = _queryPattern.Match(query ?? string.Empty);
            if (!match.Success)
            {
                throw new ManagementException("Invalid query");
            }

            WmiClass wmiClass = GetClass(namespacePath, match.Groups["class"].Value, "Invalid class");
            string[] selected = match.Groups["properties"].Value == "*"
                ? wmiClass.PropertyNames
                : match.Groups["properties"].Value.Split(',').Select(name => name.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            string whereProperty = match.Groups["property"].Success ? match.Groups["property"].Value : null;
            List<string> named = selected.ToList();
            if (whereProperty != null)
            {
                named.Add(whereProperty);
            }

            if (named.Any(name => !wmiClass.PropertyNames.Contains(name, StringComparer.OrdinalIgnoreCase)))
            {
                throw new ManagementException("Invalid query");
            }

            List<ManagementObject> result = new List<ManagementObject>();
            foreach (Dictionary<string, object> values in wmiClass.GetInstances())
            {
                Dictionary<string, object> instance = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
                if (whereProperty != null
                    && !string.Equals(Convert.ToString(instance[whereProperty], CultureInfo.InvariantCulture),
                                      match.Groups["value"].Value.Trim('\'', '"'), StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                result.Add(new ManagementObject(selected.ToDictionary(name => name, name => instance[name], StringComparer.OrdinalIgnoreCase)));
            }

            return result;
        }

        /// <summary>
        /// Names of the properties of a class
        /// </summary>
        /// <param name="namespacePath">Namespace path, with / or \</param>
        /// <param name="className">Class name</param>
        /// <returns>The property names</returns>
        internal static string[] GetPropertyNames(string namespacePath, string className)
        {
            return GetClass(namespacePath, className, "Not found").PropertyNames;
        }

        #endregion

        #region Private methods

        private static WmiClass GetClass(string namespacePath, string className, string missingClassMessage)
        {
            Dictionary<string, WmiClass> classes;
            if (!_namespaces.TryGetValue((namespacePath ?? string.Empty).Replace('/', '\\').Trim('\\'), out classes))
            {
                throw new ManagementException("Invalid namespace");
            }

            WmiClass wmiClass;
            if (!classes.TryGetValue(className ?? string.Empty, out wmiClass))
            {
                throw new ManagementException(missingClassMessage);
            }

            return wmiClass;
        }

        private static IEnumerable<Dictionary<string, object>> GetRawSmbiosTables()
        {
            byte[] tables = ReadSmbiosDump();
            if (tables != null)
            {
                yield return new Dictionary<string, object>
                {
                    { "Size", (uint)tables.Length },
                    { "SMBiosData", tables }
                };
            }
        }

        private static IEnumerable<Dictionary<string, object>> GetBios()
        {
            byte[] tables = ReadSmbiosDump();
            yield return new Dictionary<string, object>
            {
                { "SMBIOSBIOSVersion", GetSmbiosString(tables, SMBIOS_TYPE_BIOS_INFORMATION, 0x05) ?? ReadMachineValue(DMI_FOLDER + "/bios_version") ?? string.Empty },
                { "SerialNumber", GetSmbiosString(tables, SMBIOS_TYPE_SYSTEM_INFORMATION, 0x07) ?? ReadMachineValue(DMI_FOLDER + "/product_serial") ?? string.Empty }
            };
        }

        private static IEnumerable<Dictionary<string, object>> GetComputerSystem()
        {
            yield return new Dictionary<string, object>
            {
                { "Model", GetSmbiosString(ReadSmbiosDump(), SMBIOS_TYPE_SYSTEM_INFORMATION, 0x05) ?? ReadMachineValue(DMI_FOLDER + "/product_name") ?? string.Empty }
            };
        }

        private static IEnumerable<Dictionary<string, object>> GetOperatingSystem()
        {
            string caption = null;
            string osRelease = ReadMachineValue("/etc/os-release") ?? string.Empty;
            Match prettyName = Regex.Match(osRelease, @"^PRETTY_NAME=""?(?<name>[^""\n]*)""?\s*$", RegexOptions.Multiline);
            if (prettyName.Success)
            {
                caption = prettyName.Groups["name"].Value;
            }

            string bootTime = null;
            Match btime = Regex.Match(ReadMachineValue("/proc/stat") ?? string.Empty, @"^btime\s+(?<seconds>\d+)\s*$", RegexOptions.Multiline);
            if (btime.Success)
            {
                DateTime bootUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(long.Parse(btime.Groups["seconds"].Value, CultureInfo.InvariantCulture));
                bootTime = ManagementDateTimeConverter.ToDmtfDateTime(bootUtc);
            }

            yield return new Dictionary<string, object>
            {
                { "Caption", caption ?? Environment.OSVersion.VersionString },
                { "LastBootUpTime", bootTime },
                { "Primary", true }
            };
        }

        /// <summary>
        /// Reads the SMBIOS dump that the environment variable names
        /// </summary>
        /// <returns>The raw structure table, null when no readable dump is named</returns>
        private static byte[] ReadSmbiosDump()
        {
            string path = Environment.GetEnvironmentVariable(SMBIOS_DUMP_VARIABLE);
            try
            {
                return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : File.ReadAllBytes(path);
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a text value of the machine
        /// </summary>
        /// <param name="path">File holding the value</param>
        /// <returns>The trimmed text, null when the file is missing, unreadable or empty</returns>
        private static string ReadMachineValue(string path)
        {
            try
            {
                string value = File.Exists(path) ? File.ReadAllText(path).Trim() : null;
                return string.IsNullOrEmpty(value) ? null : value;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds a string of the first SMBIOS structure of a type
        /// </summary>
        /// <param name="tables">Raw structure table, or null</param>
        /// <param name="type">Structure type</param>
        /// <param name="fieldOffset">Offset of the byte that holds the string number</param>
        /// <returns>The string, null when there is no such structure or string</returns>
        private static string GetSmbiosString(byte[] tables, byte type, int fieldOffset)
        {
            int offset = 0;
            while (tables != null && offset + 4 <= tables.Length && tables[offset + 1] >= 4)
            {
                int length = tables[offset + 1];
                int stringsStart = offset + length;
                int next = stringsStart;
                while (next + 1 < tables.Length && (tables[next] != 0 || tables[next + 1] != 0))
                {
                    next++;
                }

                if (tables[offset] == type)
                {
                    int number = fieldOffset < length ? tables[offset + fieldOffset] : 0;
                    string[] strings = stringsStart < next
                        ? Encoding.ASCII.GetString(tables, stringsStart, next - stringsStart + 1).Split('\0')
                        : new string[0];
                    return number > 0 && number <= strings.Length && strings[number - 1].Trim().Length > 0 ? strings[number - 1].Trim() : null;
                }

                if (tables[offset] == SMBIOS_TYPE_END_OF_TABLE)
                {
                    break;
                }

                offset = next + 2;
            }

            return null;
        }

        #endregion

        #region Nested types

        /// <summary>
        /// A class: its property names and where its instances come from
        /// </summary>
        private sealed class WmiClass
        {
            internal WmiClass(Func<IEnumerable<Dictionary<string, object>>> getInstances, params string[] propertyNames)
            {
                GetInstances = getInstances;
                PropertyNames = propertyNames;
            }

            internal Func<IEnumerable<Dictionary<string, object>>> GetInstances { get; private set; }

            internal string[] PropertyNames { get; private set; }
        }

        #endregion
    }
}
