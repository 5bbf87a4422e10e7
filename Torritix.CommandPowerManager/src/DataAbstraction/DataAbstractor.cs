/*
 * Routes each hardware query either to a BIOS simulation or to the real WMI, SMBIOS and registry
 * helpers, deciding on every call from Simulation.BiosSimulationMode. Initialize yields the
 * WmiDescriptor that ExecuteDACommand later needs. The interface buffer is passed by ref so the
 * chosen backend's reply is read from it afterwards. The class also forwards battery-extender
 * settings to BatteryExtender and starts, stops or sets the start type of the battery-extender
 * service, reporting success as a bool.
 */
using System;
using System.Diagnostics;
using Torritix.CommandPowerManager.AcpiWmi;
using static Torritix.CommandPowerManager.AcpiWmi.RegistryCalls;
using Torritix.CommandPowerManager.Simulation.Bios;
using Torritix.CommandPowerManager.Utilities;
using Torritix.CommandPowerManager.Wmi;
using Logger = Torritix.CommandPowerManager.Utilities.Logger;
using System.ServiceProcess;

namespace Torritix.CommandPowerManager.DataAbstraction
{
    public class DataAbstractor
    {
        /// <summary>
        /// Service name given to every ServiceController here and, through
        /// ModifyBatteryExtenderService, to SetServiceStartValue.
        /// </summary>
        public const string BATTERY_EXTENDER_SERVICE_NAME = "dcpm-notify";

        private BiosSimulation _biosSimulation;

        /// <summary>
        /// Creates the BiosSimulation on first use and reuses that one instance for the life of
        /// this object.
        /// </summary>
        private BiosSimulation Simulation
        {
            get
            {
                if (_biosSimulation == null)
                {
                    _biosSimulation = new BiosSimulation();
                }
                return _biosSimulation;
            }
        }

        public DataAbstractor()
        {
        }

        /// <summary>
        /// In simulation mode, the descriptor comes from the simulation; otherwise a new
        /// WmiDescriptor is built and its Initialize run before it is returned. Callers pass the
        /// result to ExecuteDACommand.
        /// </summary>
        public WmiDescriptor Initialize()
        {
            WmiDescriptor wmiDescriptor = null;
            if (Simulation.BiosSimulationMode)
            {
                wmiDescriptor = Simulation.GetWmiDescriptor();
            }
            else
            {
                wmiDescriptor = new WmiDescriptor();
                wmiDescriptor.Initialize();
            }
            return wmiDescriptor;
        }

        /// <summary>
        /// Returns the backend's success flag. The buffer goes by ref to the backend, so the reply
        /// is read from interfaceBuffer after the call.
        /// </summary>
        public bool ExecuteDACommand(WmiDescriptor wmiDescriptor, ref byte[] interfaceBuffer)
        {
            var success = false;
            if (Simulation.BiosSimulationMode)
            {
                success = Simulation.SimulateBios(ref interfaceBuffer);
            }
            else
            {
                success = DAInterface.ExecuteDACommand(wmiDescriptor, ref interfaceBuffer);
            }
            return success;
        }

        /// <summary>
        /// Simulation mode returns the simulation's SMBIOS bytes instead of the data read through
        /// Smbios.
        /// </summary>
        public byte[] GetRawSmbiosData()
        {
            byte[] rawSMBiosDataFromWmi;
            if (Simulation.BiosSimulationMode)
            {
                rawSMBiosDataFromWmi = Simulation.GetSMBiosDataForBackEndSim();
            }
            else
            {
                rawSMBiosDataFromWmi = Smbios.GetRawSmbiosData();
            }
            return rawSMBiosDataFromWmi;
        }

        /// <summary>
        /// Any exception from either backend is logged and turns into a null result, so callers
        /// must check for null.
        /// </summary>
        public SystemData GetSystemData()
        {
            SystemData smbiosData = null;

            try
            {
                if (Simulation.BiosSimulationMode)
                {
                    smbiosData = Simulation.GetSystemData();
                }
                else
                {
                    SystemDataInterface sysDataInterface = new SystemDataInterface();
                    smbiosData = sysDataInterface.GetSystemData();
                }
            }
            catch (Exception exception)
            {
                Logger.TryWriteLogText("Unable to get system data", exception, "SMB-DA01", EventLogEntryType.Error);
                smbiosData = null;
            }
            return smbiosData;
        }

        /// <summary>
        /// The boot time is read through WmiUtils in both modes, since the simulation is not
        /// consulted here. On failure, it logs and returns the current UTC time instead.
        /// </summary>
        public DateTime GetSystemLastRebootTime()
        {
            DateTime rebootTime = DateTime.Now.ToUniversalTime();

            try
            {
                rebootTime = WmiUtils.LastRebootTime();
            }
            catch (Exception exception)
            {
                Logger.TryWriteLogText("Unable to get system last reboot time stamp", exception, "SMB-DA01", EventLogEntryType.Error);
                rebootTime = DateTime.Now.ToUniversalTime();
            }
            return rebootTime;
        }

        /// <summary>
        /// These registry helpers forward to BatteryExtender unchanged; defaultValue is handed on
        /// for the read.
        /// </summary>
        public string ReadRegistryValue(BatteryExtenderSettingsType setting, BatteryExtenderSettingsMemberType type, string defaultValue)
        {
            return BatteryExtender.ReadValue(setting, type, defaultValue);
        }
        public void WriteRegistryValue(BatteryExtenderSettingsType setting, BatteryExtenderSettingsMemberType type, string value, RegistryValueDataType dataType)
        {
            BatteryExtender.SaveValue(setting, type, value, dataType);
        }

        public void DeleteRegistryValue(BatteryExtenderSettingsType setting, BatteryExtenderSettingsMemberType type)
        {
            BatteryExtender.RemoveValue(setting, type);
        }

        /// <summary>
        /// false is passed to BatteryExtender as the fallback value.
        /// </summary>
        public bool GetBatteryExtenderIsOn()
        {
            return BatteryExtender.GetBatteryExtenderIsOnValue(false);
        }
        public void SetBatteryExtenderIsOn(bool value)
        {
            BatteryExtender.SetBatteryExtenderIsOnValue(value);
        }
        public bool GetAllowBEonAC()
        {
            return BatteryExtender.GetAllowBEonACValue(false);
        }
        public void SetAllowBEonAC(bool value)
        {
            BatteryExtender.SetAllowBEonACValue(value);
        }

        /// <summary>
        /// Start acts only when the service is Stopped, so a running or pending service gives false
        /// with no change. Stop always requests a stop. Both wait with no timeout and block until
        /// the state is reached; any exception gives false. Start-type actions return
        /// SetServiceStartValue's result directly, and an unlisted action returns false.
        /// </summary>
        public bool ModifyBatteryExtenderService(BatteryExtenderServiceAction actionType)
        {
            bool result = false;

            switch (actionType)
            {
                case BatteryExtenderServiceAction.StartService:
                    try
                    {
                        using (ServiceController serviceController = new ServiceController())
                        {
                            serviceController.ServiceName = BATTERY_EXTENDER_SERVICE_NAME;
                            if (serviceController.Status == ServiceControllerStatus.Stopped)
                            {
                                // This single string is handed to the service as its start
                                // argument.
                                serviceController.Start(new string[1] { "DCPMCall" });
                                serviceController.WaitForStatus(ServiceControllerStatus.Running);
                                result = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        result = false;
                    }

                    break;
                case BatteryExtenderServiceAction.StopService:
                    try
                    {
                        using (ServiceController serviceController = new ServiceController())
                        {
                            serviceController.ServiceName = BATTERY_EXTENDER_SERVICE_NAME;
                            serviceController.Stop();
                            serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
                            result = true;
                        }
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                    break;

                case BatteryExtenderServiceAction.SetAutoStartWithSystem:
                    return SetServiceStartValue(BATTERY_EXTENDER_SERVICE_NAME, ServiceStartType.Automatic);

                case BatteryExtenderServiceAction.SetDemandStartWithSystem:
                    return SetServiceStartValue(BATTERY_EXTENDER_SERVICE_NAME, ServiceStartType.Manual);
            }
            return result;
        }

        /// <summary>
        /// Writes the service's Start value under registry paths built from BatteryExtender's
        /// format strings, only if the service key exists. Returns false when the key is missing or
        /// a write throws.
        /// </summary>
        public bool SetServiceStartValue(string serviceName, ServiceStartType value)
        {
            bool success = false; 
            SystemRegistry reg = new SystemRegistry();

            if (reg.RegKeyExists(String.Format(BatteryExtender.RootKeyServiceControl, serviceName)))
            {
                try
                {
                    var pathStart = String.Format(BatteryExtender.StartValueServices, serviceName);
                    // The enum's integer value is written as the DWORD unchanged.
                    reg.SetRegValue(pathStart, (int)value, Microsoft.Win32.RegistryValueKind.DWord);

                    // Automatic start also sets the delayed-start value to 1; Manual writes only
                    // Start and leaves any delayed-start value in place.
                    if (value == ServiceStartType.Automatic)
                    {
                        int delayedStart = 1;
                        var pathDelayedStart = String.Format(BatteryExtender.DelayStartValueServices, serviceName);
                        reg.SetRegValue(pathDelayedStart, delayedStart, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    success = true;
                }
                catch
                {
                    success = false;
                }
            }
            else
            {
                success = false;
            }

            return success;
        }
    }
}
