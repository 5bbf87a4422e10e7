using System;
using Microsoft.Win32;

namespace Torritix.CommandPowerManager.Utilities
{
    /// <summary>
    /// Reads and writes registry values given by string paths such as HKLM\Software\Vendor\Value.
    /// The first segment names the hive (HKLM, HKCU, HKCR, HKU or the full HKEY_ names).
    /// </summary>
    public class SystemRegistry
    {
        #region Fields

        private readonly RegistryView _view;

        #endregion

        #region Constructors

        /// <summary>
        /// Registry in the default view of the process
        /// </summary>
        public SystemRegistry() : this(RegistryView.Default)
        {
        }

        /// <summary>
        /// Registry in the given view
        /// </summary>
        /// <param name="view">32 or 64 bit view</param>
        public SystemRegistry(RegistryView view)
        {
            _view = view;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reads a value; the last segment of the path is the value name
        /// </summary>
        /// <param name="valuePath">Key path and value name</param>
        /// <param name="defaultValue">Returned when the key or value is missing</param>
        /// <returns>The stored value or the default</returns>
        public object GetRegValue(string valuePath, object defaultValue)
        {
            string keyPath;
            string valueName;
            SplitValuePath(valuePath, out keyPath, out valueName);
            return GetRegValue(keyPath, valueName, defaultValue);
        }

        /// <summary>
        /// Reads a value
        /// </summary>
        /// <param name="keyPath">Key path</param>
        /// <param name="valueName">Value name</param>
        /// <param name="defaultValue">Returned when the key or value is missing</param>
        /// <returns>The stored value or the default</returns>
        public object GetRegValue(string keyPath, string valueName, object defaultValue)
        {
            try
            {
                using (RegistryKey key = OpenKey(keyPath, false, false))
                {
                    return key == null ? defaultValue : key.GetValue(valueName, defaultValue);
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Writes a value, creating the key when needed; the last segment of the path is the value name
        /// </summary>
        /// <param name="valuePath">Key path and value name</param>
        /// <param name="value">Value to store</param>
        /// <param name="kind">Registry type, Unknown to take it from the value</param>
        public void SetRegValue(string valuePath, object value, RegistryValueKind kind)
        {
            string keyPath;
            string valueName;
            SplitValuePath(valuePath, out keyPath, out valueName);
            SetRegValue(keyPath, valueName, value, kind);
        }

        /// <summary>
        /// Writes a value, creating the key when needed
        /// </summary>
        /// <param name="keyPath">Key path</param>
        /// <param name="valueName">Value name</param>
        /// <param name="value">Value to store</param>
        /// <param name="kind">Registry type, Unknown to take it from the value</param>
        public void SetRegValue(string keyPath, string valueName, object value, RegistryValueKind kind)
        {
            using (RegistryKey key = OpenKey(keyPath, true, true))
            {
                switch (kind)
                {
                    case RegistryValueKind.Unknown:
                        key.SetValue(valueName, value);
                        break;
                    case RegistryValueKind.DWord:
                        key.SetValue(valueName, Convert.ToInt32(value), kind);
                        break;
                    case RegistryValueKind.QWord:
                        key.SetValue(valueName, Convert.ToInt64(value), kind);
                        break;
                    default:
                        key.SetValue(valueName, value, kind);
                        break;
                }
            }
        }

        /// <summary>
        /// Deletes a value when it exists; the last segment of the path is the value name
        /// </summary>
        /// <param name="valuePath">Key path and value name</param>
        public void DeleteRegValue(string valuePath)
        {
            string keyPath;
            string valueName;
            SplitValuePath(valuePath, out keyPath, out valueName);
            using (RegistryKey key = OpenKey(keyPath, true, false))
            {
                if (key != null)
                {
                    key.DeleteValue(valueName, false);
                }
            }
        }

        /// <summary>
        /// Tells whether a key exists
        /// </summary>
        /// <param name="keyPath">Key path</param>
        /// <returns>True when the key exists</returns>
        public bool RegKeyExists(string keyPath)
        {
            try
            {
                using (RegistryKey key = OpenKey(keyPath, false, false))
                {
                    return key != null;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a key and its missing parents
        /// </summary>
        /// <param name="keyPath">Key path</param>
        public void CreateRegKey(string keyPath)
        {
            using (OpenKey(keyPath, true, true))
            {
            }
        }

        #endregion

        #region Private methods

        private static void SplitValuePath(string valuePath, out string keyPath, out string valueName)
        {
            int index = valuePath.LastIndexOf('\\');
            if (index < 0)
            {
                throw new ArgumentException("Registry value path without key: " + valuePath);
            }
            keyPath = valuePath.Substring(0, index);
            valueName = valuePath.Substring(index + 1);
        }

        private RegistryKey OpenKey(string keyPath, bool writable, bool create)
        {
            string hiveName = keyPath;
            string subKey = String.Empty;
            int index = keyPath.IndexOf('\\');
            if (index >= 0)
            {
                hiveName = keyPath.Substring(0, index);
                subKey = keyPath.Substring(index + 1).Trim('\\');
            }

            RegistryKey hive = RegistryKey.OpenBaseKey(GetHive(hiveName), _view);
            if (subKey.Length == 0)
            {
                return hive;
            }
            using (hive)
            {
                return create ? hive.CreateSubKey(subKey) : hive.OpenSubKey(subKey, writable);
            }
        }

        private static RegistryHive GetHive(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "HKLM":
                case "HKEY_LOCAL_MACHINE":
                    return RegistryHive.LocalMachine;
                case "HKCU":
                case "HKEY_CURRENT_USER":
                    return RegistryHive.CurrentUser;
                case "HKCR":
                case "HKEY_CLASSES_ROOT":
                    return RegistryHive.ClassesRoot;
                case "HKU":
                case "HKEY_USERS":
                    return RegistryHive.Users;
                case "HKCC":
                case "HKEY_CURRENT_CONFIG":
                    return RegistryHive.CurrentConfig;
                default:
                    throw new ArgumentException("Unknown registry hive: " + name);
            }
        }

        #endregion
    }
}
