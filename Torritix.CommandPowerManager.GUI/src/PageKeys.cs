using System;
using System.Reflection;


namespace Torritix.CommandPowerManager.GUI
{
    /// <summary>
    /// This class provides the list of screens that can contain a toolbar
    /// This list will help in setting the keys in the source XML so that
    /// each toolbar item and window is connected by a unique key
    /// This helped in resolving the load issue where non-unique key would
    /// cause an exception during the window load
    /// </summary>
    public static class PageKeys
    {
        // CORE SCREENS

        #region BatteryInformation page
        public const string BatteryInfoMainView = "BatteryInfoMainView";
        public const string BatteryInfoMainView_Help = @"GUID-F283FBD9-56EE-44C6-88C2-12ED63D99FEF";
        #endregion

        #region BatterySettings page
        public const string BatterySettingsView = "BatterySettingsView";
        public const string BatterySettingsView_Help = @"GUID-0FBBBEFF-4928-4DEF-89AF-3D28D0A231CE";
        #endregion

        #region AdvancedCharge page
        public const string AdvancedChargeMainView = "AdvancedChargeMainView";
        public const string AdvancedChargeMainView_Help = @"GUID-F6B536EF-6812-4175-8641-8E7A31FA9BA7";

        public const string AdvancedChargeTimeSettingsView = "AdvancedChargeTimeSettingsView";
        public const string AdvancedChargeTimeSettingsView_Help = @"GUID-26BFB02E-B316-4D63-B69A-0CDA85AA740D";
        #endregion

        #region PeakShift page
        public const string PeakShiftMainView = "PeakShiftMainView";
        public const string PeakShiftMainView_Help = @"GUID-8221445D-72C9-4BA2-BE52-D280008B82E3";

        public const string PeakShiftTimeSettingsView = "PeakShiftTimeSettingsView";
        public const string PeakShiftTimeSettingsView_Help = @"GUID-E6E2F6B2-22EB-4F9F-9307-1C6471B72542";
        #endregion

        #region ThermalManagement page
        public const string ThermalManagementView = "ThermalManagementView";
        public const string ThermalManagementView_Help = @"GUID-C05D2582-FC07-4E3E-918A-965836D20752";
        #endregion

        #region BatteryExtender page
        public const string BatteryExtenderView = "BatteryExtenderView";
        public const string BatteryExtenderView_Help = @"todo";

        public const string BatteryExtenderSettingsView = "BatteryExtenderSettingsView";
        public const string BatteryExtenderSettingsView_Help = @"todo";
        #endregion

        #region Alerts page
        public const string AlertsView = "AlertsView";
        public const string AlertsView_Help = @"todo";
        #endregion

        /// <summary>
        /// Returns the Help file for the supplied page
        /// </summary>
        /// <param name="pagekey">pagekey examples: AdvancedChargeMainView The actual name of the view</param>
        /// <returns></returns>
        public static string GetHelp(string pagekey)
        {
            Type t = typeof(PageKeys);

            FieldInfo ourProperty = t.GetField(string.Format("{0}_Help", pagekey));

            if(ourProperty!=null)
            {
                return ourProperty.GetValue(null) as string;
            }

            return "index";
        }
    }
}
