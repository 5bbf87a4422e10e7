/*
 * Entry point of the provider layer. It tells whether the system supports a feature (from the
 * SMBIOS tables and the BIOS answers, through the ComponentService) and whether the administrator's
 * policies leave it enabled, and hands out one provider of each kind. Support does not change while
 * a program runs, so each answer is kept once found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.Common;
using Torritix.CommandPowerManager.Service;
using BiosSimulation = Torritix.CommandPowerManager.Simulation.Bios.BiosSimulation;
using Torritix.CommandPowerManager.SmbiosTables;
using Torritix.CommandPowerManager.Utilities;
using Policy = Torritix.CommandPowerManager.Common.RegistryPath.Policy;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// Feature support, feature enablement and the providers
    /// </summary>
    public static class MainProvider
    {
        #region Constants

        /// <summary>
        /// Class of the battery calls in the calling interface
        /// </summary>
        internal const ushort BATTERY_CLASS = (ushort)CallingInterfaceClassValueEnum.DA_CLASS_08;

        #endregion

        #region Fields

        private static readonly object _lock = new object();
        private static readonly Dictionary<PowerManagerFeatures, bool> _supported = new Dictionary<PowerManagerFeatures, bool>();
        private static BiosSimulation _simulation;
        private static BatteryInfoProvider _batteryInfoProvider;
        private static AdvancedChargeProvider _advancedChargeProvider;
        private static PeakShiftProvider _peakShiftProvider;
        private static ThermalManagementProvider _thermalManagementProvider;
        private static BatteryExtenderProvider _batteryExtenderProvider;
        private static AlertsProvider _alertsProvider;
        private static LinksProvider _linksProvider;

        #endregion

        #region Properties

        /// <summary>
        /// True when the BIOS is simulated from the file that the registry names
        /// </summary>
        public static bool SimulationMode
        {
            get
            {
                return Simulation.BiosSimulationMode;
            }
        }

        /// <summary>
        /// The simulator of this process; its battery events feed the battery information provider
        /// </summary>
        internal static BiosSimulation Simulation
        {
            get
            {
                lock (_lock)
                {
                    return _simulation ?? (_simulation = new BiosSimulation());
                }
            }
        }

        #endregion

        #region Features

        /// <summary>
        /// Tells whether the system supports a feature
        /// </summary>
        /// <param name="feature">The feature</param>
        /// <returns>True when supported; false also when the component service refuses this program</returns>
        public static bool IsFeatureSupported(PowerManagerFeatures feature)
        {
            lock (_lock)
            {
                bool supported;
                if (_supported.TryGetValue(feature, out supported))
                {
                    return supported;
                }
            }

            bool result = false;
            try
            {
                result = CheckFeatureSupport(feature);
            }
            catch (Exception ex)
            {
                Logger.TryWriteLogText(String.Format("Unable to find out whether {0} is supported", feature), ex, "OBJ-MP1", EventLogEntryType.Error);
                result = false;
            }

            lock (_lock)
            {
                _supported[feature] = result;
            }
            return result;
        }

        /// <summary>
        /// Tells whether the administrator's policies leave a feature enabled
        /// </summary>
        /// <param name="feature">The feature</param>
        /// <returns>False when a policy disables the feature</returns>
        public static bool IsFeatureEnabled(PowerManagerFeatures feature)
        {
            switch (feature)
            {
                case PowerManagerFeatures.ThermalManagement:
                    return RegistryPath.ReadValue(Policy.ThermalManagementValuePath(Policy.ThermalManagementSetting.Disabled), false) == false;
                case PowerManagerFeatures.BatteryExtender:
                    return RegistryPath.ReadValue(Policy.BatteryExtenderValuePath(Policy.BatteryExtender.Disabled), false) == false;
                default:
                    return true;
            }
        }

        private static bool CheckFeatureSupport(PowerManagerFeatures feature)
        {
            switch (feature)
            {
                case PowerManagerFeatures.PowerManager:
                case PowerManagerFeatures.Alerts:
                    return ComponentServiceClient.GetSmbiosTables<SmbiosTableCallingInterface>().Count > 0;
                case PowerManagerFeatures.BatteryInformation:
                    return ComponentServiceClient.GetSmbiosTables<SmbiosTableCallingInterface>().Exists(t => t.IsClassSupported(BATTERY_CLASS));
                case PowerManagerFeatures.AdvancedCharge:
                    return IsFeatureSupported(PowerManagerFeatures.BatteryInformation) && AdvancedChargeProvider.IsSupported();
                case PowerManagerFeatures.PeakShift:
                    return IsFeatureSupported(PowerManagerFeatures.BatteryInformation) && PeakShiftProvider.IsSupported();
                case PowerManagerFeatures.ThermalManagement:
                    return IsFeatureSupported(PowerManagerFeatures.PowerManager) && ThermalManagementProvider.IsSupported();
                case PowerManagerFeatures.BatteryExtender:
                    return IsFeatureSupported(PowerManagerFeatures.PowerManager) && BatteryExtenderProvider.IsSupported();
                default:
                    return false;
            }
        }

        #endregion

        #region Providers

        /// <summary>
        /// The battery information provider
        /// </summary>
        public static BatteryInfoProvider GetBatteryInfoProvider()
        {
            lock (_lock)
            {
                return _batteryInfoProvider ?? (_batteryInfoProvider = new BatteryInfoProvider());
            }
        }

        /// <summary>
        /// The advanced charge provider
        /// </summary>
        public static AdvancedChargeProvider GetAdvancedChargeProvider()
        {
            lock (_lock)
            {
                return _advancedChargeProvider ?? (_advancedChargeProvider = new AdvancedChargeProvider());
            }
        }

        /// <summary>
        /// The peak shift provider
        /// </summary>
        public static PeakShiftProvider GetPeakShiftProvider()
        {
            lock (_lock)
            {
                return _peakShiftProvider ?? (_peakShiftProvider = new PeakShiftProvider());
            }
        }

        /// <summary>
        /// The thermal management provider
        /// </summary>
        public static ThermalManagementProvider GetThermalManagementProvider()
        {
            lock (_lock)
            {
                return _thermalManagementProvider ?? (_thermalManagementProvider = new ThermalManagementProvider());
            }
        }

        /// <summary>
        /// The Battery Extender provider
        /// </summary>
        /// <param name="throwOnError">False to get null instead of an exception when the provider cannot be made</param>
        public static BatteryExtenderProvider GetBatteryExtenderProvider(bool throwOnError)
        {
            lock (_lock)
            {
                try
                {
                    return _batteryExtenderProvider ?? (_batteryExtenderProvider = new BatteryExtenderProvider());
                }
                catch (Exception ex)
                {
                    Logger.TryWriteLogText("Unable to create the Battery Extender provider", ex, "OBJ-MP2", EventLogEntryType.Error);
                    if (throwOnError)
                    {
                        throw;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// The alerts provider
        /// </summary>
        public static AlertsProvider GetAlertsProvider()
        {
            lock (_lock)
            {
                return _alertsProvider ?? (_alertsProvider = new AlertsProvider());
            }
        }

        /// <summary>
        /// The links provider
        /// </summary>
        public static LinksProvider GetLinksProvider()
        {
            lock (_lock)
            {
                return _linksProvider ?? (_linksProvider = new LinksProvider());
            }
        }

        /// <summary>
        /// Starts over with another component and new providers
        /// </summary>
        /// <param name="service">Component to use, null to make one on first use</param>
        internal static void Reset(ComponentService service)
        {
            lock (_lock)
            {
                ComponentServiceClient.Service = service;
                _supported.Clear();
                _simulation = null;
                _batteryInfoProvider = null;
                _advancedChargeProvider = null;
                _peakShiftProvider = null;
                _thermalManagementProvider = null;
                _batteryExtenderProvider = null;
                _alertsProvider = null;
                _linksProvider = null;
            }
        }

        #endregion
    }
}
