/*
 * Registers and removes Control Panel items under HKLM. An item is a class key under
 * Software\Classes\CLSID that holds its names, icon, category and the command it runs, plus an
 * entry under the Control Panel namespace key that makes Explorer list it. Names and tips are
 * written as indirect strings (@file,-id), so Windows loads the localized text from the resource
 * DLL; values that hold paths are written as ExpandString so %ProgramFiles% resolves.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.GUI
{
    /// <summary>
    /// Control Panel categories an item can be listed under
    /// </summary>
    public enum CtrlPanelCategories
    {
        /// <summary>
        /// System and Security
        /// </summary>
        System = 5
    }

    /// <summary>
    /// Describes one Control Panel item
    /// </summary>
    public class CtrlPanelSetupInfo
    {
        #region Constructors

        /// <summary>
        /// Creates an item description with no categories
        /// </summary>
        public CtrlPanelSetupInfo()
        {
            Category = new List<CtrlPanelCategories>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Class id of the item, in braces
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Canonical name by which the item can be opened (control /name ...)
        /// </summary>
        public string CanonicalName { get; set; }

        /// <summary>
        /// Display name used when the localized name cannot be loaded
        /// </summary>
        public string AppletName { get; set; }

        /// <summary>
        /// Command line run when the item is opened
        /// </summary>
        public string ShellCommandPath { get; set; }

        /// <summary>
        /// DLL that holds the icon and string resources
        /// </summary>
        public string ResourceDllPath { get; set; }

        /// <summary>
        /// Resource id of the icon
        /// </summary>
        public string IconResource { get; set; }

        /// <summary>
        /// Resource id of the localized name
        /// </summary>
        public string LocalizedNameResource { get; set; }

        /// <summary>
        /// Resource id of the tip shown on hover
        /// </summary>
        public string InfoTipResource { get; set; }

        /// <summary>
        /// Resource id of the tasks XML
        /// </summary>
        public string TasksFileUrlResource { get; set; }

        /// <summary>
        /// Categories the item is listed under
        /// </summary>
        public List<CtrlPanelCategories> Category { get; private set; }

        #endregion
    }

    /// <summary>
    /// Adds and removes Control Panel items
    /// </summary>
    public static class CtrlPanel
    {
        #region Fields

        private const string CLASS_KEY = @"HKLM\Software\Classes\CLSID\";
        private const string NAMESPACE_KEY = @"HKLM\Software\Microsoft\Windows\CurrentVersion\Explorer\ControlPanel\NameSpace\";

        #endregion

        #region Public methods

        /// <summary>
        /// Writes the registry entries of a Control Panel item, replacing the values of an earlier registration
        /// </summary>
        /// <param name="info">Item to register</param>
        public static void SetupEntry(CtrlPanelSetupInfo info)
        {
            SystemRegistry reg = new SystemRegistry();
            string classKey = CLASS_KEY + info.Guid;

            reg.SetRegValue(classKey, string.Empty, string.IsNullOrEmpty(info.AppletName) ? info.CanonicalName : info.AppletName, RegistryValueKind.String);
            reg.SetRegValue(classKey, "System.ApplicationName", info.CanonicalName, RegistryValueKind.String);
            if (info.Category.Count > 0)
            {
                reg.SetRegValue(classKey, "System.ControlPanel.Category", string.Join(",", info.Category.Select(c => ((int)c).ToString())), RegistryValueKind.String);
            }

            if (!string.IsNullOrEmpty(info.ResourceDllPath))
            {
                SetResourceValue(reg, classKey, "LocalizedString", "@", info.ResourceDllPath, info.LocalizedNameResource);
                SetResourceValue(reg, classKey, "InfoTip", "@", info.ResourceDllPath, info.InfoTipResource);
                SetResourceValue(reg, classKey, "System.Software.TasksFileUrl", string.Empty, info.ResourceDllPath, info.TasksFileUrlResource);
                SetResourceValue(reg, classKey + @"\DefaultIcon", string.Empty, string.Empty, info.ResourceDllPath, info.IconResource);
            }

            reg.SetRegValue(classKey + @"\Shell\Open\Command", string.Empty, info.ShellCommandPath, RegistryValueKind.ExpandString);
            reg.SetRegValue(NAMESPACE_KEY + info.Guid, string.Empty, info.CanonicalName, RegistryValueKind.String);
        }

        /// <summary>
        /// Deletes the registry entries of a Control Panel item; an item that is not registered is skipped
        /// </summary>
        /// <param name="guid">Class id of the item, in braces</param>
        public static void RemoveEntry(string guid)
        {
            using (RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
            {
                machine.DeleteSubKeyTree(NAMESPACE_KEY.Substring(5) + guid, false);
                machine.DeleteSubKeyTree(CLASS_KEY.Substring(5) + guid, false);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Writes a resource reference (prefix file,-id) when the id is given
        /// </summary>
        private static void SetResourceValue(SystemRegistry reg, string keyPath, string valueName, string prefix, string resourceDllPath, string resourceId)
        {
            if (!string.IsNullOrEmpty(resourceId))
            {
                reg.SetRegValue(keyPath, valueName, prefix + resourceDllPath + ",-" + resourceId, RegistryValueKind.ExpandString);
            }
        }

        #endregion
    }
}
