/*
 * Which hardware alerts are shown. Each alert has a user setting in HKCU (RegistryPath.Alerts, a
 * value named after the alert, on when missing) and may be set by the administrator: a policy value
 * named after the alert, or else the policy value of its group (adapter, docking station, battery,
 * thermal, other), says Off = 0, On = 1 or UserControlled = 2. An alert set On or Off by policy is
 * read-only and shows the policy's choice; otherwise the user's setting counts.
 */
using System;
using Torritix.CommandPowerManager.Common;
using AlertName = Torritix.CommandPowerManager.Common.RegistryPath.Alerts.AlertName;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// User settings and policies of the alerts
    /// </summary>
    public class AlertsProvider
    {
        #region Constants

        private const bool DEFAULT_ALERT_SETTING = true;

        #endregion

        #region Alert policy

        /// <summary>
        /// Values of an alert policy
        /// </summary>
        private enum AlertPolicy
        {
            Off = 0,
            On = 1,
            UserControlled = 2
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Tells whether an alert is shown
        /// </summary>
        /// <param name="alert">The alert</param>
        /// <returns>The policy's choice when a policy sets it On or Off, else the user's setting (on by default)</returns>
        public bool IsAlertOn(AlertType alert)
        {
            AlertName name = ToAlertName(alert);
            switch (GetPolicy(name))
            {
                case AlertPolicy.On:
                    return true;
                case AlertPolicy.Off:
                    return false;
                default:
                    return RegistryPath.ReadValue(RegistryPath.Alerts.UserSettingValuePath(name), DEFAULT_ALERT_SETTING);
            }
        }

        /// <summary>
        /// Tells whether a policy sets an alert On or Off, so the user cannot change it
        /// </summary>
        /// <param name="alert">The alert</param>
        /// <returns>True when read-only</returns>
        public bool IsAlertReadOnly(AlertType alert)
        {
            return GetPolicy(ToAlertName(alert)) != AlertPolicy.UserControlled;
        }

        /// <summary>
        /// Saves the user's choice for an alert
        /// </summary>
        /// <param name="alert">The alert</param>
        /// <param name="isOn">True to show the alert</param>
        public void SetAlertUserSetting(AlertType alert, bool isOn)
        {
            RegistryPath.SaveValue(RegistryPath.Alerts.UserSettingValuePath(ToAlertName(alert)), isOn);
        }

        /// <summary>
        /// Removes the user's choice for an alert
        /// </summary>
        /// <param name="alert">The alert</param>
        /// <returns>Whether the alert is shown now (the policy's choice or the default)</returns>
        public bool RestoreDefaultAlertSetting(AlertType alert)
        {
            RegistryPath.RemoveValue(RegistryPath.Alerts.UserSettingValuePath(ToAlertName(alert)));
            return IsAlertOn(alert);
        }

        #endregion

        #region Private methods

        private static AlertName ToAlertName(AlertType alert)
        {
            if (Enum.IsDefined(typeof(AlertName), (int)alert) == false)
            {
                throw new ArgumentOutOfRangeException("alert", alert, "No alert of this kind");
            }
            return (AlertName)alert;
        }

        /// <summary>
        /// The alert's own policy, else its group's, else UserControlled
        /// </summary>
        private static AlertPolicy GetPolicy(AlertName name)
        {
            AlertPolicy policy;
            if (TryReadPolicy(RegistryPath.Alerts.PolicyValuePath(name), out policy) || TryReadPolicy(GetGroupPolicyPath(name), out policy))
            {
                return policy;
            }
            return AlertPolicy.UserControlled;
        }

        private static bool TryReadPolicy(string path, out AlertPolicy policy)
        {
            int value = RegistryPath.ReadValue(path, -1);
            policy = (AlertPolicy)value;
            return Enum.IsDefined(typeof(AlertPolicy), value);
        }

        /// <summary>
        /// The group policy of an alert; the alert names run group by group
        /// </summary>
        private static string GetGroupPolicyPath(AlertName name)
        {
            if (name <= AlertName.PowerAdapterConnectedToNonPowerInput)
            {
                return RegistryPath.Alerts.AdapterAlerts;
            }
            if (name <= AlertName.UsbCDualCDockIsNotCompatible)
            {
                return RegistryPath.Alerts.DockingStationAlerts;
            }
            if (name <= AlertName.UnsupportedBatterySlice)
            {
                return RegistryPath.Alerts.BatteryAlerts;
            }
            if (name <= AlertName.CatastrophicFanFailure)
            {
                return RegistryPath.Alerts.ThermalAlerts;
            }
            return RegistryPath.Alerts.OtherAlerts;
        }

        #endregion
    }
}
