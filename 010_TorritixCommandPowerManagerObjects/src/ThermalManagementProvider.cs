using System;
using System.Collections.Generic;

namespace Torritix.CommandPowerManager.Objects
{
    public class ThermalManagementProvider
    {
        internal static bool IsSupported() { throw new NotImplementedException(); }
        public event PowerSettingChangedEventHandler PowerSettingChanged;
        public ThermalModes CurrentThermalMode { get { throw new NotImplementedException(); } }
        public ThermalModes SupportedThermalModes { get { throw new NotImplementedException(); } }
        public List<ThermalModes> AvailableThermalModes() { throw new NotImplementedException(); }
        public void SetThermalMode(ThermalModes mode, AACModeOptions? aacMode = null) { throw new NotImplementedException(); }
        public AACModeOptions AACMode { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool IsAACReadOnly { get { throw new NotImplementedException(); } }
        public bool IsThermalModeReadOnly { get { throw new NotImplementedException(); } }
        public ThermalModes ThermalModePolicyValue { get { throw new NotImplementedException(); } }
        public bool? AACPolicyValue { get { throw new NotImplementedException(); } }
        public bool FailureMode { get { throw new NotImplementedException(); } }
        public string GetSystemPowerPlan() { throw new NotImplementedException(); }
        public string UpdateActivePowerScheme() { throw new NotImplementedException(); }
        public void LoadPowerSettingChangeEvents() { throw new NotImplementedException(); }
        public void LaunchControlPanelPowerOptions() { throw new NotImplementedException(); }
    }

    public class AlertsProvider
    {
        public bool IsAlertOn(AlertType alert) { throw new NotImplementedException(); }
        public bool IsAlertReadOnly(AlertType alert) { throw new NotImplementedException(); }
        public void SetAlertUserSetting(AlertType alert, bool isOn) { throw new NotImplementedException(); }
        public bool RestoreDefaultAlertSetting(AlertType alert) { throw new NotImplementedException(); }
    }
}
