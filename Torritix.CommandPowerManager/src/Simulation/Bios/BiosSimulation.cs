/*
 * Simulates a firmware calling interface for battery, charge-mode, peak shift and thermal
 * requests, answering from an XML configuration file instead of hardware. Reading
 * BiosSimulationMode resolves the file path from the registry, loads the configuration and starts
 * a file watcher. SimulateBios then reads the class, selector and command from the caller's buffer
 * and sends it to a handler that overwrites the header, and sometimes a following payload, in
 * place. Setters change the shared configuration under _biosSimulationDataLock and save it through
 * UpdateBiosDataFile, which records the write time so the watcher skips the simulator's own saves.
 * Outside edits reload the file and can raise BatteryAdded or BatteryRemoved.
 */
using Torritix.CommandPowerManager.AcpiWmi;
using Torritix.CommandPowerManager.Utilities;
using Torritix.CommandPowerManager.Wmi;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Torritix.CommandPowerManager.Simulation.Bios
{
    /// <summary>
    /// Each instance keeps its own loaded configuration, watcher and mode. The request handlers all
    /// read _biosSimulationData, so BiosSimulationMode must be read, and must find a valid file,
    /// before requests are served. Without that, a handler's null access throws, and SimulateBios
    /// turns the exception into an error result.
    /// </summary>
    public class BiosSimulation
    {
        /// <summary>
        /// BIOS simulation mode status.
        /// </summary>
        private enum SimModeState
        {
            /// <summary>
            /// BIOS simulation mode status - unknown.
            /// </summary>
            Unknown = 0,
            
            /// <summary>
            /// BIOS simulation mode status - running.
            /// </summary>
            On = 1,

            /// <summary>
            /// BIOS simulation mode status - not running.
            /// </summary>
            Off = 2
        }

        #region Constants
        /// <summary>
        /// Class codes that SimulateBios compares with header.Class. Any other class falls through
        /// the switch, leaves the buffer as sent and still returns true.
        /// </summary>
        private const int CB_CLASS_1 = 0x01;
        private const int CB_CLASS_8 = 0x08;
        private const int CB_CLASS_17 = 0x11;

        /// <summary>
        /// The only selector that SetNonVolatileStorage accepts. Any other selector under class 1
        /// gets the error result in cbRes1.
        /// </summary>
        private const int CB_SELECT_WRITE_NON_VOLATILE_STORAGE = 0x00;

        /// <summary>
        /// Inclusive bounds: class 8 selectors from 1 through 15 all go to GetBatteryInformation.
        /// </summary>
        private const int CB_SELECT_BATTERY_MIN = 0x01;
        private const int CB_SELECT_BATTERY_MAX = 0x0F;

        /// <summary>
        /// Under class 8, the get selector is dispatched on its command byte and the set selector
        /// goes to SetExBatteryInformation.
        /// </summary>
        private const int CB_SELECT_GET_BATTERY_INFO_EX = 0x12;
        private const int CB_SELECT_SET_BATTERY_INFO_EX = 0x13;

        /// <summary>
        /// This has the same value as CB_SELECT_SET_BATTERY_INFO_EX, but it is only compared under
        /// class 17, so the two never collide.
        /// </summary>
        private const int CB_SELECT_THERMAL_TABLES = 0x13;
        /// <summary>
        /// Command values checked only after the class 17 thermal tables selector has matched.
        /// </summary>
        private const int CB_SELECT_THERMAL_TABLES_GET_INFORMATION = 0x00;
        private const int CB_SELECT_THERMAL_TABLES_SET_MODE = 0x01;

        /// <summary>
        /// Tokens read from cbArg1 by SetNonVolatileStorage. Only these two change state, and they
        /// decide between enabling and disabling advanced charge mode for every battery.
        /// </summary>
        private const UInt32 TOKEN_ADVANCED_CHARGE_MODE_DISABLE = 0x374;
        private const UInt32 TOKEN_ADVANCED_CHARGE_MODE_ENABLE = 0x375;

        // ReSharper disable once InconsistentNaming
        private const Byte SMBIOS_TABLE_CALLING_INTERFACE_TYPE = 0xDA;
        /// <summary>
        /// A calling-interface structure is patched only if its Length is strictly greater than
        /// this value.
        /// </summary>
        private const Byte SMBIOS_TABLE_CALLING_INTERFACE_MIN_LENGTH = 0x0A;

        private const int CALLING_INTERFACE_CBRES1_OFFSET = 0x14;
        private const int CALLING_INTERFACE_CBRES1_INITIAL_VALUE = -3;

        /// <summary>
        /// Written to cbRes1 when a request has been handled.
        /// </summary>
        private const uint CALLING_INTERFACE_RETURN_RESULT_SUCCESS = 0;
        /// <summary>
        /// Written to cbRes1 on failure, either by SimulateBios when a handler throws or by a
        /// handler that rejects the request.
        /// </summary>
        private const uint CALLING_INTERFACE_RETURN_RESULT_ERROR = UInt32.MaxValue;
        private const uint CALLING_INTERFACE_RETURN_RESULT_FUNCTION_NOT_SUPPORTED = 0xFFFFFFFE;

        /// <summary>
        /// A time byte holds the hour in bits 2 to 6 and the quarter hour in bits 0 and 1. For
        /// example, 21:30 encodes as (21 &lt;&lt; 2) + 30 / 15 = 84 + 2 = 86.
        /// </summary>
        private const int MINUTE_INCREMENTS = 15;
        private const int MINUTES_PER_HOUR = 60;
        private const int MINUTE_BITMASK = 0x03;

        /// <summary>
        /// The decode mask allows hours up to 31, but EncodeTimeSetting reduces hours modulo 24, so
        /// stored bytes only ever hold 0 to 23.
        /// </summary>
        private const int HOUR_BITMASK = 0x1F;
        private const int HOUR_BIT_SHIFT = 0x02;
        private const int HOURS_PER_DAY = 24;

        // the following must be set to the buffer size used by the back end simulator
        // or GetWmiMethodResponse() will return with result unsuccessful
        private const int BACK_END_SIMULATOR_BUFFER_SIZE = 1024;
        #endregion

        #region Fields

        /// <summary>
        /// Simulator mode state.
        /// </summary>
        private SimModeState _biosSimulationMode = SimModeState.Unknown;

        /// <summary>
        /// Simulator configuration data.
        /// </summary>
        private BiosSimulationConfig _biosSimulationData = null;

        /// <summary>
        /// Guards the simulator configuration data, which a file change replaces.
        /// </summary>
        private readonly object _biosSimulationDataLock = new object();

        /// <summary>
        /// FileSystemWatcher to detect changes to simulation configuration file.
        /// </summary>
        private FileSystemWatcher _biosSimulationDataFileWatcher = null;

        /// <summary>
        /// Write time of the configuration file as this simulator last saved it.
        /// </summary>
        private DateTime _lastSaveTime = DateTime.MinValue;

        #endregion

        #region Events

        /// <summary>
        /// Raised when a simulated battery has been added.
        /// </summary>
        public event BatteryAddedEventHandler BatteryAdded;

        /// <summary>
        /// Raised when a simulated battery has been removed.
        /// </summary>
        public event BatteryRemovedEventHandler BatteryRemoved;

        #endregion

        #region Properties

        /// <summary>
        /// True only when a configuration file was found and loaded. The work is done on the first
        /// read and the outcome is cached for the life of the instance.
        /// </summary>
        public bool BiosSimulationMode
        {
            // Every exception in the lookup, load or watcher setup is swallowed, so this getter
            // never throws and a failure simply reports false.
            get
            {
                try
                {
                    // Only the first read does any work. After the mode settles on Off it stays
                    // Off, even if a valid file appears later.
                    if (_biosSimulationMode == SimModeState.Unknown)
                    {
                        // start off by setting mode off
                        _biosSimulationMode = SimModeState.Off;

                        // retreive simulator configuration data file path
                        string cfgFile = GetSimulationDataFile();

                        // GetSimulationDataFile returns an empty string when the registry value is
                        // missing or the file does not exist, which leaves the mode Off.
                        if (!string.IsNullOrWhiteSpace(cfgFile))
                        {
                            // attempt to load the sim cfg file
                            try
                            {
                                // A load that throws, or that returns null, leaves the mode Off,
                                // and no watcher is created.
                                _biosSimulationData = XmlSerialized.LoadFromFile<BiosSimulationConfig>(cfgFile);

                                if (_biosSimulationData != null)
                                {
                                    // The loaded object is given the path it came from, and the
                                    // change handler does the same when it reloads.
                                    _biosSimulationData.FilePath = cfgFile;

                                    // enable file change notifications
                                    _biosSimulationDataFileWatcher = new FileSystemWatcher(Path.GetDirectoryName(cfgFile), Path.GetFileName(cfgFile));
                                    // Only last-write changes fire Changed, so renames or
                                    // attribute edits do not trigger a reload.
                                    _biosSimulationDataFileWatcher.NotifyFilter = NotifyFilters.LastWrite;
                                    // The handler replaces _biosSimulationData under the lock,
                                    // which is why the setters also take that lock.
                                    _biosSimulationDataFileWatcher.Changed += OnSimCfgDataFileChanged;
                                    // Change events start only after a successful load, so the
                                    // handler always has previous data to compare against.
                                    _biosSimulationDataFileWatcher.EnableRaisingEvents = true;

                                    // On is set last, so any exception during watcher setup leaves
                                    // the mode Off even though the data was loaded.
                                    _biosSimulationMode = SimModeState.On;
                                }
                            }
                            catch (Exception)
                            {
                                // just eat the error
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // just eat the error
                }

                // Unknown can no longer be the state here, so the result is true for On and false
                // for Off.
                return _biosSimulationMode == SimModeState.On;
            }
        }

        #endregion

        /// <summary>
        /// Does nothing. All state is set up lazily by the first read of BiosSimulationMode.
        /// </summary>
        public BiosSimulation()
        {
        }

        /// <summary>
        /// Returns the WMI Descriptor for the back-end simulation driver.
        /// </summary>
        /// <returns>the WMI Descriptor for the back-end simulation driver.</returns>
        public WmiDescriptor GetWmiDescriptor()
        {
            // define torritix common WMI driver interface
            return new WmiDescriptor
            {
                Vendor = "TORRITIX",
                Signature = " WMI",
                Version = 0x1,
                BufferLength = BACK_END_SIMULATOR_BUFFER_SIZE,
                IsInitialized = true
            };
        }

        /// <summary>
        /// Returns the machine's raw SMBIOS data with the battery-class bit added to every matching
        /// calling-interface structure. A null read is passed through unchanged.
        /// </summary>
        public byte[] GetSMBiosDataForBackEndSim()
        {
            // retrieve SMBIOS raw data
            Byte[] smBios = Smbios.GetRawSmbiosData();

            if (smBios != null)
            {
                // The array is patched in place. The ref is only needed because the helper
                // declares it that way, and the array is not replaced.
                AddDACallingInterfaceBatteryClassSupport(ref smBios);
            }

            return smBios;
        }

        /// <summary>
        /// Simulate calling BIOS and modifying the supplied buffer with the response.
        /// </summary>
        /// <param name="interfaceBuffer">buffer</param>
        /// <returns>true if successful; otherwise false.</returns>
        public bool SimulateBios(ref byte[] interfaceBuffer)
        {
            bool result = false;
            // Every header type is read at offset 0, so this struct is used only for its Class,
            // Selector, Command and cbRes1 fields, and each handler reads the buffer again with
            // its own struct. A buffer shorter than this struct throws here, outside the try, so
            // the exception reaches the caller.
            DA_CALL_BATTERY_LOCATION_HEADER header = ByteMapper.BytesToStruct<DA_CALL_BATTERY_LOCATION_HEADER>(interfaceBuffer, 0);

            try
            {
                // The dispatch is nested: class first, then selector, then command for the
                // extended get and thermal paths.
                switch (header.Class)
                {
                    // Non-volatile storage writes go through class 1 whatever the selector is, and
                    // SetNonVolatileStorage rejects the selectors it does not handle.
                    case CB_CLASS_1:
                        result = SetNonVolatileStorage(ref interfaceBuffer);
                        break;

                    case CB_CLASS_8:
                        // Per-battery information requests use selectors 1 through 15. The battery
                        // number is read from the buffer, not from the selector.
                        if (header.Selector >= CB_SELECT_BATTERY_MIN && header.Selector <= CB_SELECT_BATTERY_MAX)
                        {
                            GetBatteryInformation(ref interfaceBuffer);
                        }
                        else if (header.Selector == CB_SELECT_GET_BATTERY_INFO_EX)
                        {
                            // An unknown command leaves the buffer unchanged and still returns
                            // true.
                            switch (header.Command)
                            {
                                case (byte)BatteryInfoExEnum.BatteryChargingMode:
                                    GetBatteryChargingMode(ref interfaceBuffer);
                                    break;

                                case (byte)BatteryInfoExEnum.BatteryLocation:
                                    GetBatteryLocation(ref interfaceBuffer);
                                    break;

                                case (byte)BatteryInfoExEnum.BatteryCapability:
                                    GetBatteryCapabilities(ref interfaceBuffer);
                                    break;

                                case (byte)BatteryInfoExEnum.BatteryProperty:
                                    GetBatteryProperty(ref interfaceBuffer);
                                    break;

                                case (byte)BatteryInfoExEnum.PeakShift:
                                    GetPeakShiftData(ref interfaceBuffer);
                                    break;
                            }
                        }
                        else if (header.Selector == CB_SELECT_SET_BATTERY_INFO_EX)
                        {
                            // Charge-mode and peak shift writes both use this selector, and
                            // SetExBatteryInformation tells them apart by the command.
                            SetExBatteryInformation(ref interfaceBuffer);
                        }
                        break;

                    case CB_CLASS_17:
                        // Any other class 17 selector or command leaves the buffer unchanged.
                        if (header.Selector == CB_SELECT_THERMAL_TABLES)
                        {
                            if (header.Command == CB_SELECT_THERMAL_TABLES_GET_INFORMATION)
                            {
                                GetThermalInformation(ref interfaceBuffer);
                            }
                            else if (header.Command == CB_SELECT_THERMAL_TABLES_SET_MODE)
                            {
                                SetThermalMode(ref interfaceBuffer);
                            }
                        }
                        break;
                }

                // Success here means no handler threw. Request failures that a handler detects
                // itself are reported in cbRes1 inside the buffer, so a false from
                // SetNonVolatileStorage still ends in true.
                result = true;
            }
            catch (Exception)
            {
                // whatever happened (e.g. buffer too short), return an error
                header.cbRes1 = CALLING_INTERFACE_RETURN_RESULT_ERROR;

                // Only the header is written back, with the error code in cbRes1, so whatever a
                // handler had already written after the header stays in the buffer.
                byte[] response = ByteMapper.StructToBytes(header);
                // This copy throws if the buffer is shorter than the header, and that exception
                // leaves the catch block.
                Buffer.BlockCopy(response, 0, interfaceBuffer, 0, response.Length);

                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns null instead of throwing when the configuration, or its Other section, has not
        /// been loaded.
        /// </summary>
        public SystemData GetSystemData()
        {
            SystemData systemData = null;

            try
            {
                   // Only the four identity strings are copied, so callers never hold a reference
                   // to the live configuration.
                   systemData = new SystemData
                   {
                       BiosVersion = _biosSimulationData.Other.BiosVersion,
                       ModelName = _biosSimulationData.Other.ModelName,
                       OsSystemTitle = _biosSimulationData.Other.OsSystemTitle,
                       ServiceTag = _biosSimulationData.Other.ServiceTag
                   };
            }
            catch (Exception)
            {
                // Any exception in the copy is turned into a null result.
                systemData = null;
            }

            return systemData;
        }

        #region Private Methods

        /// <summary>
        /// Helper method for conversion from WorkingHours to byte.
        /// </summary>
        /// <param name="workinghours">working hours object</param>
        /// <param name="bod">byte containing beginning of day</param>
        /// <param name="workperiod">byte containing work period</param>
        private void WorkingHoursToBytes(WorkingHours workinghours, ref byte bod, ref byte workperiod)
        {
            // A day with working mode off is encoded as two zero bytes, which BytesToWorkingHours
            // reads back as disabled.
            if (!workinghours.WorkingMode)
            {
                bod = 0;
                workperiod = 0;
                return;
            }
            // BODHour is a string, so Convert.ToInt32 throws on text that is not numeric. That
            // exception propagates to SimulateBios, which reports an error.
            bod = EncodeTimeSetting(workinghours.BODMinutesCode, Convert.ToInt32(workinghours.BODHour));
            workperiod = EncodeTimeSetting(workinghours.WPMinutesCode, Convert.ToInt32(workinghours.WPHour));
        }

        /// <summary>
        /// Helper method for conversion from byte to WorkingHours.
        /// </summary>
        /// <param name="bod">byte containing beginning of day</param>
        /// <param name="workperiod">byte containing work period</param>
        /// <returns>WorkingHours object</returns>
        private WorkingHours BytesToWorkingHours(byte bod, byte workperiod)
        {
            WorkingHours workinghours = new WorkingHours();

            // Both bytes being zero is the marker for a disabled day. This means an enabled day
            // that starts at 00:00 with a zero work period reads back as disabled.
            if (bod == 0 && workperiod == 0)
            {
                workinghours.BODMinutesCode = 0;
                workinghours.BODHour = "00";
                workinghours.WPMinutesCode = 0;
                workinghours.WPHour = "00";
                workinghours.WorkingMode = false;
            }
            else
            {
                // DecodeTimeSetting returns "minutes|hour", so index 0 holds minutes (0, 15, 30 or
                // 45) and index 1 holds the hour. The hour string is not zero-padded, so 7 becomes
                // "7", unlike the "00" used for disabled days.
                string[] result = DecodeTimeSetting(bod).Split(new char[] { '|' });
                workinghours.BODMinutesCode = Convert.ToInt32(result[0]);
                workinghours.BODHour = result[1];

                result = DecodeTimeSetting(workperiod).Split(new char[] { '|' });
                workinghours.WPMinutesCode = Convert.ToInt32(result[0]);
                workinghours.WPHour = result[1];
                workinghours.WorkingMode = true;
            }

            return workinghours;
        }

        /// <summary>
        /// Helper method for conversion from WorkingHours to byte for Peak Shift.
        /// </summary>
        /// <param name="workinghours">working hours object</param>
        /// <param name="starttime">byte containing start time</param>
        /// <param name="endtime">byte containing end time</param>
        /// <param name="chargetime">byte containing charge time</param>
        private void PSWorkingHoursToBytes(PSWorkingHours workinghours, ref byte starttime, ref byte endtime, ref byte chargetime)
        {
            // A disabled day writes zero for all three times, matching the all-zero check in
            // BytesToPSWorkingHours.
            if (!workinghours.WorkingMode)
            {
                starttime = 0;
                endtime = 0;
                chargetime = 0;
                return;
            }
            // Each time is encoded on its own, and minutes are rounded down to a quarter hour, so
            // 8:20 is stored as 8:15.
            starttime = EncodeTimeSetting(workinghours.PeakShiftBeginMinutesCode, workinghours.PeakShiftBeginHour);
            endtime = EncodeTimeSetting(workinghours.PeakShiftEndMinutesCode, workinghours.PeakShiftEndHour);
            chargetime = EncodeTimeSetting(workinghours.StartChargeMinutesCode, workinghours.StartChargeHour);
        }

        /// <summary>
        /// Helper method for conversion from byte to WorkingHours for Peak Shift.
        /// </summary>
        /// <param name="starttime">byte containing start time</param>
        /// <param name="endtime">byte containing end time</param>
        /// <param name="chargetime">byte containing charge time</param>
        /// <returns>WorkingHours object</returns>
        private PSWorkingHours BytesToPSWorkingHours(byte starttime, byte endtime, byte chargetime)
        {
            PSWorkingHours workinghours = new PSWorkingHours();

            // The day is treated as disabled only when all three times are zero. If any one of
            // them is non-zero, all three are decoded.
            if (starttime == 0 && endtime == 0 && chargetime == 0)
            {
                workinghours.PeakShiftBeginMinutesCode = 0;
                workinghours.PeakShiftBeginHour = 0;
                workinghours.PeakShiftEndMinutesCode = 0;
                workinghours.PeakShiftEndHour = 0;
                workinghours.StartChargeMinutesCode = 0;
                workinghours.StartChargeHour = 0;
                workinghours.WorkingMode = false;
            }
            else
            {
                // The order of the split parts is minutes, then hour, as DecodeTimeSetting builds
                // them. Unlike the working-hours version, hours are stored here as integers.
                string[] result = DecodeTimeSetting(starttime).Split(new char[] { '|' });
                workinghours.PeakShiftBeginMinutesCode = Convert.ToInt32(result[0]);
                workinghours.PeakShiftBeginHour = Convert.ToInt32(result[1]);

                result = DecodeTimeSetting(endtime).Split(new char[] { '|' });
                workinghours.PeakShiftEndMinutesCode = Convert.ToInt32(result[0]);
                workinghours.PeakShiftEndHour = Convert.ToInt32(result[1]);

                result = DecodeTimeSetting(chargetime).Split(new char[] { '|' });
                workinghours.StartChargeMinutesCode = Convert.ToInt32(result[0]);
                workinghours.StartChargeHour = Convert.ToInt32(result[1]);

                workinghours.WorkingMode = true;
            }

            return workinghours;

        }

        /// <summary>
        /// Get the AdvancedChargehMode and Working Hours structure.
        /// </summary>
        /// <param name="interfaceBuffer">Get the BiosSimulation ref interfaceBuffer method from the WMI</param>
        /// <param name="supported">Get the supported bit for the advanced charge mode</param>
        private void GetAdvChargeModeData(ref byte[] interfaceBuffer, Boolean supported)
        {
            // The header was already written to the buffer by the caller. Reading it back keeps
            // the charge-mode fields that caller filled in, and this method then overwrites the
            // argument fields and appends the schedule.
            DA_CALL_BATTERY_PROPERTY_HEADER header = ByteMapper.BytesToStruct<DA_CALL_BATTERY_PROPERTY_HEADER>(interfaceBuffer, 0);
            
            DA_CALL_ADVANCED_CHARGE_CONFIGURATION advCharge = new DA_CALL_ADVANCED_CHARGE_CONFIGURATION();
            if (true == supported)
            {
                // cbArg2 holds the offset of the payload, which starts right after the header. The
                // payload is copied to this offset below.
                header.cbArg2 = (uint)Marshal.SizeOf(header);
                // A fixed attribute value, also used by GetPeakShiftData, that is set only when a
                // payload follows.
                header.ArgAttrib = 0x100;
                // BLength is the full size of the schedule struct, and BSize is that size minus 4.
                header.BLength = (uint)Marshal.SizeOf(typeof(DA_CALL_ADVANCED_CHARGE_CONFIGURATION));

                advCharge.BSize = header.BLength - 4;
                // The same fixed version value that GetPeakShiftData writes.
                advCharge.Version = 0x30313030;

                // The seven days are encoded from the current configuration. Each disabled day
                // becomes a pair of zero bytes.
                WorkingHoursToBytes(_biosSimulationData.AdvBatteryConfig.SundayWorkingHours, ref advCharge.SundayBoD, ref advCharge.SundayWorkPeriod);
                WorkingHoursToBytes(_biosSimulationData.AdvBatteryConfig.MondayWorkingHours, ref advCharge.MondayBoD, ref advCharge.MondayWorkPeriod);
                WorkingHoursToBytes(_biosSimulationData.AdvBatteryConfig.TuesdayWorkingHours, ref advCharge.TuesdayBoD, ref advCharge.TuesdayWorkPeriod);
                WorkingHoursToBytes(_biosSimulationData.AdvBatteryConfig.WednesdayWorkingHours, ref advCharge.WednesdayBoD, ref advCharge.WednesdayWorkPeriod);
                WorkingHoursToBytes(_biosSimulationData.AdvBatteryConfig.ThursdayWorkingHours, ref advCharge.ThursdayBoD, ref advCharge.ThursdayWorkPeriod);
                WorkingHoursToBytes(_biosSimulationData.AdvBatteryConfig.FridayWorkingHours, ref advCharge.FridayBoD, ref advCharge.FridayWorkPeriod);
                WorkingHoursToBytes(_biosSimulationData.AdvBatteryConfig.SaturdayWorkingHours, ref advCharge.SaturdayBoD, ref advCharge.SaturdayWorkPeriod);
            }
            else
            {
                // All zeros tell the caller that no advanced schedule follows the header.
                header.cbArg2 = 0;
                header.ArgAttrib = 0;
                header.BLength = 0;
            }
            // The header is written before the payload, so cbArg2 in the buffer matches where the
            // payload is placed.
            byte[] response = ByteMapper.StructToBytes(header);
            Buffer.BlockCopy(response, 0, interfaceBuffer, 0, response.Length);

            if (true == supported)
            {
                byte[] advChargeResponse = ByteMapper.StructToBytes(advCharge);
                // The buffer must hold the header plus the payload. A shorter buffer makes
                // BlockCopy throw, and SimulateBios reports the error.
                Buffer.BlockCopy(advChargeResponse, 0, interfaceBuffer, (int)header.cbArg2, advChargeResponse.Length);
            }

        }

        /// <summary>
        /// Get the Peak Shift and Working Hours structure.
        /// </summary>
        /// <param name="interfaceBuffer">Get the BiosSimulation ref interfaceBuffer method from the WMI</param>
        private void GetPeakShiftData(ref byte[] interfaceBuffer)
        {
            // The response reuses the request's header fields and fills in the peak shift state.
            // The weekly schedule follows at offset cbArg2.
            DA_CALL_PEAK_SHIFT_GET_HEADER header = ByteMapper.BytesToStruct<DA_CALL_PEAK_SHIFT_GET_HEADER>(interfaceBuffer, 0);
            // The payload offset is the header size, so the schedule sits right after the header.
            header.cbArg2 = (uint)Marshal.SizeOf(header);
            header.cbRes1 = 0;
            // The flag is encoded as exactly 1 or 0.
            header.Enabled = (byte)(_biosSimulationData.PeakShiftConfig.PeakShiftEnabled ? 1 : 0);
            // The threshold values are cast to byte, so anything above 255 keeps only its low 8
            // bits.
            header.BatteryThreshold = (byte)_biosSimulationData.PeakShiftConfig.PeakShiftThreshold;
            header.LowerThresholdLimit = (byte)_biosSimulationData.PeakShiftConfig.PeakShiftThresholdLower;
            header.UpperThresholdLimit = (byte)_biosSimulationData.PeakShiftConfig.PeakShiftThresholdUpper;
            header.ArgAttrib = 0x100;
            // BLength tells the caller how many schedule bytes follow at cbArg2.
            header.BLength = (uint)Marshal.SizeOf(typeof(DA_CALL_PEAK_SHIFT_CONFIGURATION));
            DA_CALL_PEAK_SHIFT_CONFIGURATION peakshift = new DA_CALL_PEAK_SHIFT_CONFIGURATION();
            peakshift.Version = 0x30313030;

            // Each day becomes a start, end and charge-start byte, and a disabled day gives three
            // zeros.
            PSWorkingHoursToBytes(_biosSimulationData.PeakShiftConfig.SundayWorkingHours, ref peakshift.SundayStartTime, ref peakshift.SundayEndTime, ref peakshift.SundayChargeTime);
            PSWorkingHoursToBytes(_biosSimulationData.PeakShiftConfig.MondayWorkingHours, ref peakshift.MondayStartTime, ref peakshift.MondayEndTime, ref peakshift.MondayChargeTime);
            PSWorkingHoursToBytes(_biosSimulationData.PeakShiftConfig.TuesdayWorkingHours, ref peakshift.TuesdayStartTime, ref peakshift.TuesdayEndTime, ref peakshift.TuesdayChargeTime);
            PSWorkingHoursToBytes(_biosSimulationData.PeakShiftConfig.WednesdayWorkingHours, ref peakshift.WednesdayStartTime, ref peakshift.WednesdayEndTime, ref peakshift.WednesdayChargeTime);
            PSWorkingHoursToBytes(_biosSimulationData.PeakShiftConfig.ThursdayWorkingHours, ref peakshift.ThursdayStartTime, ref peakshift.ThursdayEndTime, ref peakshift.ThursdayChargeTime);
            PSWorkingHoursToBytes(_biosSimulationData.PeakShiftConfig.FridayWorkingHours, ref peakshift.FridayStartTime, ref peakshift.FridayEndTime, ref peakshift.FridayChargeTime);
            PSWorkingHoursToBytes(_biosSimulationData.PeakShiftConfig.SaturdayWorkingHours, ref peakshift.SaturdayStartTime, ref peakshift.SaturdayEndTime, ref peakshift.SaturdayChargeTime);

            // The header goes first and the payload second, at the offset stored in the header.
            byte[] response = ByteMapper.StructToBytes(header);
            Buffer.BlockCopy(response, 0, interfaceBuffer, 0, response.Length);

            response = ByteMapper.StructToBytes(peakshift);
            Buffer.BlockCopy(response, 0, interfaceBuffer, (int)header.cbArg2, response.Length);
        }

        /// <summary>
        /// Save the BiosSimulation ref Advanced config in the XML file.
        /// </summary>
        /// <param name="interfaceBuffer">Get the BiosSimulation ref interfaceBuffer method from the WMI</param>
        private void SaveAdvBatteryConfig(ref byte[] interfaceBuffer)
        {
            // On the set path the schedule's offset is taken from cbArg3, while the get path
            // writes its payload at cbArg2.
            DA_CALL_STANDARD_INTERFACE header = ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(interfaceBuffer, 0);
            DA_CALL_ADVANCED_CHARGE_CONFIGURATION config = ByteMapper.BytesToStruct<DA_CALL_ADVANCED_CHARGE_CONFIGURATION>(interfaceBuffer, (int)header.cbArg3);

            // The lock keeps a file reload from swapping _biosSimulationData in the middle of the
            // seven updates.
            lock (_biosSimulationDataLock)
            {
                // Each day is replaced by a new decoded object. This method does not change
                // AdvBatteryConfig.Enabled.
                _biosSimulationData.AdvBatteryConfig.SundayWorkingHours = BytesToWorkingHours(config.SundayBoD, config.SundayWorkPeriod);
                _biosSimulationData.AdvBatteryConfig.MondayWorkingHours = BytesToWorkingHours(config.MondayBoD, config.MondayWorkPeriod);
                _biosSimulationData.AdvBatteryConfig.TuesdayWorkingHours = BytesToWorkingHours(config.TuesdayBoD, config.TuesdayWorkPeriod);
                _biosSimulationData.AdvBatteryConfig.WednesdayWorkingHours = BytesToWorkingHours(config.WednesdayBoD, config.WednesdayWorkPeriod);
                _biosSimulationData.AdvBatteryConfig.ThursdayWorkingHours = BytesToWorkingHours(config.ThursdayBoD, config.ThursdayWorkPeriod);
                _biosSimulationData.AdvBatteryConfig.FridayWorkingHours = BytesToWorkingHours(config.FridayBoD, config.FridayWorkPeriod);
                _biosSimulationData.AdvBatteryConfig.SaturdayWorkingHours = BytesToWorkingHours(config.SaturdayBoD, config.SaturdayWorkPeriod);
            }

        }

        /// <summary>
        /// Save the BiosSimulation ref PeakShift config in the XML file.
        /// </summary>
        /// <param name="interfaceBuffer">Get the BiosSimulation ref interfaceBuffer method from the WMI</param>
        private void SavePeakShiftConfiguration(ref byte[] interfaceBuffer)
        {
            // interface payload
            DA_CALL_PEAK_SHIFT_SET_HEADER header = ByteMapper.BytesToStruct<DA_CALL_PEAK_SHIFT_SET_HEADER>(interfaceBuffer, 0);
            // The schedule's location comes from the request header's BufferLocation field.
            DA_CALL_PEAK_SHIFT_CONFIGURATION config = ByteMapper.BytesToStruct<DA_CALL_PEAK_SHIFT_CONFIGURATION>(interfaceBuffer, (int)header.BufferLocation);

            lock (_biosSimulationDataLock)
            {
                // Only a value of exactly 1 enables peak shift, and any other value disables it.
                _biosSimulationData.PeakShiftConfig.PeakShiftEnabled = header.Enable == 1;
                // Only the threshold is updated. The lower and upper limits reported by
                // GetPeakShiftData stay as configured.
                _biosSimulationData.PeakShiftConfig.PeakShiftThreshold = header.NewThreshold;
                // Each day is replaced by a decoded object, and three zero bytes mark the day as
                // disabled.
                _biosSimulationData.PeakShiftConfig.SundayWorkingHours = BytesToPSWorkingHours(config.SundayStartTime, config.SundayEndTime, config.SundayChargeTime);
                _biosSimulationData.PeakShiftConfig.MondayWorkingHours = BytesToPSWorkingHours(config.MondayStartTime, config.MondayEndTime, config.MondayChargeTime);
                _biosSimulationData.PeakShiftConfig.TuesdayWorkingHours = BytesToPSWorkingHours(config.TuesdayStartTime, config.TuesdayEndTime, config.TuesdayChargeTime);
                _biosSimulationData.PeakShiftConfig.WednesdayWorkingHours = BytesToPSWorkingHours(config.WednesdayStartTime, config.WednesdayEndTime, config.WednesdayChargeTime);
                _biosSimulationData.PeakShiftConfig.ThursdayWorkingHours = BytesToPSWorkingHours(config.ThursdayStartTime, config.ThursdayEndTime, config.ThursdayChargeTime);
                _biosSimulationData.PeakShiftConfig.FridayWorkingHours = BytesToPSWorkingHours(config.FridayStartTime, config.FridayEndTime, config.FridayChargeTime);
                _biosSimulationData.PeakShiftConfig.SaturdayWorkingHours = BytesToPSWorkingHours(config.SaturdayStartTime, config.SaturdayEndTime, config.SaturdayChargeTime);
            }
        }


        /// <summary>
        /// Fills in the status fields for one battery, chosen by the battery number in the request.
        /// </summary>
        private void GetBatteryInformation(ref byte[] interfaceBuffer)
        {
            try
            {
                DA_CALL_BATTERY_INFORMATION_HEADER batteryInfo = ByteMapper.BytesToStruct<DA_CALL_BATTERY_INFORMATION_HEADER>(interfaceBuffer, 0);
                byte[] response;

                // The first configured battery with a matching Id is used. If none matches, the
                // buffer is left as sent and SimulateBios still returns true.
                BatteryConfig batteryData = _biosSimulationData.Batteries.Items.Where(battery => battery.Id == batteryInfo.BatteryNumber).DefaultIfEmpty(null).First();

                if (batteryData != null)
                {
                    batteryInfo.cbRes1 = 0;
                    batteryInfo.BatteryStatus = (Byte)batteryData.Status;
                    batteryInfo.ACLineStatus = (Byte)batteryData.ACLineCode;
                    // A fixed options value that is written on every response.
                    batteryInfo.Options = 0x03;
                    batteryInfo.PermanentFailureCode = (Byte)batteryData.FailureCode;

                    batteryInfo.BatteryFlag = (Byte)batteryData.FlagCode;
                    // A configured health code of 0x06 is reported as 0xFF, and every other code
                    // is passed through unchanged.
                    batteryInfo.BatteryHealthInformation = (batteryData.HealthCode == 0x06) ? (Byte)0xFF : (Byte)batteryData.HealthCode;
                    batteryInfo.BatteryHealthPercent = (Byte)batteryData.HealthPercentage;

                    // The whole header is written back over the request at offset 0.
                    response = ByteMapper.StructToBytes(batteryInfo);
                    Buffer.BlockCopy(response, 0, interfaceBuffer, 0, response.Length);
                }
            }
            catch (Exception)
            {
                // SimulateBios reports the error to the caller
                throw;
            }
        }

        /// <summary>
        /// Applies a charge-mode or peak shift change from the buffer, saves the file and reports
        /// the save result in cbRes1.
        /// </summary>
        private void SetExBatteryInformation(ref byte[] interfaceBuffer)
        {
            try
            {
                DA_CALL_CHARGE_MODE_HEADER headerInfo = ByteMapper.BytesToStruct<DA_CALL_CHARGE_MODE_HEADER>(interfaceBuffer, 0);
                // The command byte selects the charge-mode path or the peak shift path. Any other
                // command skips both, but the file is still saved.
                if (headerInfo.Command == (byte)BatteryChargeSettingEnum.ChargeMode)
                {
                    // update charge mode configuration only
                    foreach (BatteryConfig batteryData in _biosSimulationData.Batteries.Items)
                    {
                        // Battery number 0 applies the change to every configured battery.
                        if (batteryData.Id == headerInfo.BatteryNumber || headerInfo.BatteryNumber == 0)
                        {
                            // The mode byte is cast straight to the enum, so out-of-range values
                            // are stored as they are.
                            batteryData.ChargeMode = (BatteryChargeMode)headerInfo.ChargeMode;

                            if (batteryData.ChargeMode == BatteryChargeMode.CustomMode)
                            {
                                // Start and stop limits are only taken from the request in custom
                                // mode, and other modes leave the stored limits unchanged.
                                batteryData.CustomParameters.Start = headerInfo.StartChargingLimit;
                                batteryData.CustomParameters.Stop = headerInfo.StopChargingLimit;
                            }
                            else if (batteryData.ChargeMode == BatteryChargeMode.AdvancedChargingMode)
                            {
                                // The shared advanced schedule is read from the buffer once for
                                // each matching battery, so with battery number 0 the same payload
                                // is decoded again for each battery.
                                SaveAdvBatteryConfig(ref interfaceBuffer);
                                // If advanced charging is switched off through
                                // SetNonVolatileStorage, the battery falls back to standard
                                // charge, but the schedule saved just above is kept.
                                if (!_biosSimulationData.AdvBatteryConfig.Enabled)
                                {
                                    batteryData.ChargeMode = BatteryChargeMode.StandardCharge;
                                }
                            }                                
                        }
                    }
                }
                else if (headerInfo.Command == (byte)BatteryChargeSettingEnum.PeakShift)
                {
                    // update peak shift configuration only
                    SavePeakShiftConfiguration(ref interfaceBuffer);
                }
                
                // A failed save is reported to the caller as an error in cbRes1 instead of an
                // exception, and the changes in memory stay applied.
                try
                {
                    UpdateBiosDataFile();
                    headerInfo.cbRes1 = 0;
                }
                catch
                {
                    headerInfo.cbRes1 = CALLING_INTERFACE_RETURN_RESULT_ERROR;
                }

                // The response is the request header with only cbRes1 changed.
                byte[] response = ByteMapper.StructToBytes(headerInfo);
                Buffer.BlockCopy(response, 0, interfaceBuffer, 0, response.Length);

            }
            catch (Exception)
            {
                // SimulateBios reports the error to the caller
                throw;
            }
        }

        /// <summary>
        /// Perform getting simulation configuration data file path.
        /// </summary>
        private string GetSimulationDataFile()
        {
            // An empty string is the "no file" result, and callers test for it with
            // IsNullOrWhiteSpace.
            string cfgFile = string.Empty;

            try
            {
                // The 64-bit registry view is used, so a 32-bit process reads the same value as a
                // 64-bit one.
                SystemRegistry registry = new SystemRegistry(Microsoft.Win32.RegistryView.Registry64);
                // A value that is not a string makes the cast throw, and the empty catch turns
                // that into an empty result.
                string possibleCfgFile = (string)registry.GetRegValue(RegistryPath.BiosSimulationMode, string.Empty);
                // A path is returned only if the file exists at the time of the call.
                if (!string.IsNullOrWhiteSpace(possibleCfgFile) && File.Exists(possibleCfgFile))
                {
                    cfgFile = possibleCfgFile;
                }
            }
            catch (Exception)
            {
            }

            return cfgFile;
        }

        /// <summary>
        /// Called when the configuration file content changes.
        /// </summary>
        /// <param name="sender">object that sent the event.</param>
        /// <param name="e">Event infomration.</param>
        private void OnSimCfgDataFileChanged(object sender, FileSystemEventArgs e)
        {
            // The reload, the comparison and the decision to raise an event all happen under the
            // lock, while the events themselves are raised after the lock is released.
            string biosSimFile = e.FullPath;
            bool batteryInstalled = false;
            bool batteryRemoved = false;
            // The reload is tried at most five times when the file is locked by a writer.
            int fileLoadTryOutCount = 5;

            // The lock is held through all retries and sleeps, so request handlers that need it
            // wait for up to five sleeps of under half a second each.
            lock (_biosSimulationDataLock)
            {
                // a change written by this simulator is already in memory
                if (File.GetLastWriteTimeUtc(biosSimFile) == _lastSaveTime)
                {
                    return;
                }
                // The old object is kept both for comparison and as a fallback when loading fails.
                BiosSimulationConfig previousData = _biosSimulationData;

                try
                {
                    int retryCount = 0;
                    bool retry = true;

                    while (retry && retryCount < fileLoadTryOutCount)
                    {
                        try
                        {
                            // A null load keeps the previous configuration. A non-IO exception
                            // goes to the outer catch, which leaves _biosSimulationData unchanged,
                            // so the counts below come out equal and no event is raised.
                            _biosSimulationData = XmlSerialized.LoadFromFile<BiosSimulationConfig>(biosSimFile) ?? previousData;
                            _biosSimulationData.FilePath = biosSimFile;
                            // Only a successful load ends the loop. IOException leads to a sleep
                            // and another try.
                            retry = false;
                        }
                        catch (IOException)
                        {
                            // Possibly the file was just changed by another process, try again
                            retryCount++;

                            // Give writing process a window of opportunity
                            System.Threading.Thread.Sleep(new Random().Next(256, 512));
                        }
                    }

                    // After five IOExceptions the handler returns with the old data and raises no
                    // event.
                    if (retry && retryCount >= fileLoadTryOutCount)
                    {
                        // Failed to read file after trying, skip handling
                        return;
                    }
                }
                catch (Exception)
                {
                }

                // Fetch previous state
                int previousBatteries = previousData.Batteries.Items.Count(batt => batt.Health == BatteryHealthState.NotSet);
                
                // Fetch new state
                int currentBatteries = _biosSimulationData.Batteries.Items.Count(batt => batt.Health == BatteryHealthState.NotSet);
                
                // Determine how many batteries are in each state
                int configuredBatteryCount = previousData.Batteries.Items.Count;
                // Two signals are compared: the number of batteries whose health is NotSet and the
                // total number of entries. For example, two entries with one NotSet becoming two
                // entries with both NotSet counts as a removal.
                int newBatteryCount = _biosSimulationData.Batteries.Items.Count;

                // Raise events when appropriate
                // more batteries with health NotSet or fewer batteries == Battery Removed
                // fewer batteries with health NotSet or more batteries == Battery Added
                if ((currentBatteries > previousBatteries) || (newBatteryCount < configuredBatteryCount))
                {
                    batteryRemoved = true;
                }
                else if ((currentBatteries < previousBatteries) || (newBatteryCount > configuredBatteryCount))
                {
                    // Otherwise a drop in NotSet count or a growth in entries counts as an
                    // installation. If neither count changes, no event is raised.
                    batteryInstalled = true;
                }
            }

            // raise batter added event, if appropriate
            if (batteryInstalled && (BatteryAdded != null))
            {
                // The handlers take no arguments, so subscribers have to query the simulator again
                // to find out what changed.
                BatteryAdded();
            }

            // raise batter remove event, if appropriate
            if (batteryRemoved && (BatteryRemoved != null))
            {
                BatteryRemoved();
            }

        }

        /// <summary>
        /// Reports one battery's charge mode. The advanced schedule is appended only when that mode
        /// is active.
        /// </summary>
        private void GetBatteryChargingMode(ref byte[] interfaceBuffer)
        {
            DA_CALL_BATTERY_PROPERTY_HEADER chargemode = ByteMapper.BytesToStruct<DA_CALL_BATTERY_PROPERTY_HEADER>(interfaceBuffer, 0);

            // An unknown battery number leaves the buffer unchanged.
            BatteryConfig batteryData = _biosSimulationData.Batteries.Items.Where(battery => battery.Id == chargemode.BatteryNumber).DefaultIfEmpty(null).First();

            if (batteryData != null)
            {
                chargemode.cbRes1 = 0;
                // The numeric mode code from the configuration is reported, not the ChargeMode
                // enum.
                chargemode.CurrentChargeMode = (Byte)batteryData.ChargeModeCode;

                // In other modes the limit fields keep whatever values the request carried.
                if (batteryData.ChargeMode == BatteryChargeMode.CustomMode)
                {
                    chargemode.StartChargingLimit = (Byte)batteryData.CustomParameters.Start;
                    chargemode.StopChargingLimit = (Byte)batteryData.CustomParameters.Stop;
                }

                // The header has to be written before GetAdvChargeModeData runs, because that
                // method reads it back from the buffer.
                byte[] response = ByteMapper.StructToBytes(chargemode);
                Buffer.BlockCopy(response, 0, interfaceBuffer, 0, response.Length);

                // A battery that is in advanced mode but lacks SupportsAdvanceChargeMode gets
                // zeroed argument fields and no payload.
                if (batteryData.ChargeMode == BatteryChargeMode.AdvancedChargingMode)
                {
                    // adds its fields to the header written above
                    GetAdvChargeModeData(ref interfaceBuffer, batteryData.SupportsAdvanceChargeMode);
                }
            }
        }

        /// <summary>
        /// Reports where one battery is connected, and leaves the buffer unchanged for an unknown
        /// battery.
        /// </summary>
        private void GetBatteryLocation(ref byte[] interfaceBuffer)
        {
            DA_CALL_BATTERY_LOCATION_HEADER location = ByteMapper.BytesToStruct<DA_CALL_BATTERY_LOCATION_HEADER>(interfaceBuffer, 0);

            BatteryConfig batteryData = _biosSimulationData.Batteries.Items.Where(battery => battery.Id == location.BatteryNumber).DefaultIfEmpty(null).First();

            if (batteryData != null)
            {
                location.cbRes1 = 0;
                location.Location = (Byte)batteryData.ConnectionCode;

                byte[] response = ByteMapper.StructToBytes(location);
                Buffer.BlockCopy(response, 0, interfaceBuffer, 0, response.Length);
            }
        }

        /// <summary>
        /// Combines charge mode, limits, capabilities and location in one header. Unlike
        /// GetBatteryChargingMode, it always calls GetAdvChargeModeData afterwards.
        /// </summary>
        private void GetBatteryProperty(ref byte[] interfaceBuffer)
        {
            DA_CALL_BATTERY_PROPERTY_HEADER property = ByteMapper.BytesToStruct<DA_CALL_BATTERY_PROPERTY_HEADER>(interfaceBuffer, 0);

            BatteryConfig batteryData = _biosSimulationData.Batteries.Items.Where(battery => battery.Id == property.BatteryNumber).DefaultIfEmpty(null).First();

            if (batteryData != null)
            {
                property.cbRes1 = 0;
                // The current limits are filled in only in custom mode, while the allowable range
                // below is always reported.
                property.CurrentChargeMode = (Byte)batteryData.ChargeModeCode;
                
                if (batteryData.ChargeMode == BatteryChargeMode.CustomMode)
                {
                    property.StartChargingLimit = (Byte)batteryData.CustomParameters.Start;
                    property.StopChargingLimit = (Byte)batteryData.CustomParameters.Stop;
                }

                // The capability bits are computed by SelectedBatteryCapability from the Supports
                // flags.
                property.BatteryCapability = SelectedBatteryCapability(batteryData);
                property.AllowableStartChargingLimit = (Byte)batteryData.CustomParameters.Minimum;
                property.AllowableStopChargingLimit = (Byte)batteryData.CustomParameters.Maximum;
                property.Granularity = (Byte)batteryData.CustomParameters.Deadband;
                property.Location = (Byte)batteryData.ConnectionCode;

                // This write must come before GetAdvChargeModeData, which reads the header back
                // from the buffer and adds to it.
                byte[] response = ByteMapper.StructToBytes(property);
                Buffer.BlockCopy(response, 0, interfaceBuffer, 0, response.Length);

                // adds its fields to the header written above
                GetAdvChargeModeData(ref interfaceBuffer, batteryData.SupportsAdvanceChargeMode);
            }
        }

        /// <summary>
        /// Reports the capability bits for one battery, and the allowable custom limits only for
        /// batteries that support custom charging.
        /// </summary>
        private void GetBatteryCapabilities(ref byte[] interfaceBuffer)
        {
            DA_CALL_BATTERY_CAPABILITY_HEADER capability = ByteMapper.BytesToStruct<DA_CALL_BATTERY_CAPABILITY_HEADER>(interfaceBuffer, 0);

            BatteryConfig batteryData = _biosSimulationData.Batteries.Items.Where(battery => battery.Id == capability.BatteryNumber).DefaultIfEmpty(null).First();

            if (batteryData != null)
            {
                capability.cbRes1 = 0;
                capability.BatteryCapability = SelectedBatteryCapability(batteryData);

                // Without custom support the limit fields keep the values the request carried.
                if (batteryData.SupportsCustomChargingMode)
                {
                    capability.AllowableStartChargingLimit = (Byte)batteryData.CustomParameters.Minimum;
                    capability.AllowableStopChargingLimit = (Byte)batteryData.CustomParameters.Maximum;
                    capability.Granularity = (Byte)batteryData.CustomParameters.Deadband;
                }

                byte[] response = ByteMapper.StructToBytes(capability);
                Buffer.BlockCopy(response, 0, interfaceBuffer, 0, response.Length);
            }
        }

        /// <summary>
        /// Builds the capability bit set from the battery's Supports flags, ORing one bit for each
        /// true flag.
        /// </summary>
        private UInt32 SelectedBatteryCapability(BatteryConfig batteryConfig)
        {
            // The starting value is replaced, not ORed, when advanced charging is supported. So a
            // battery with only SupportsAdvanceChargeMode reports AdvancedCharging without
            // ExpressCharging, unless SupportsExpressChargingMode adds that bit back.
            BatteryChargingCapability capability = BatteryChargingCapability.ExpressCharging;

            if (batteryConfig.SupportsAdvanceChargeMode)
            {
                capability = BatteryChargingCapability.AdvancedCharging;
            }

            if (batteryConfig.SupportsPermanentLonglifeMode)
            {
                capability |= BatteryChargingCapability.PermanentLongLife;
            }

            if (batteryConfig.SupportsCustomChargingMode)
            {
                capability |= BatteryChargingCapability.CustomCharging;
            }

            if (batteryConfig.SupportsAutoChargingMode)
            {
                capability |= BatteryChargingCapability.AutoCharging;
            }

            if (batteryConfig.SupportsPredominatelyACChargingMode)
            {
                capability |= BatteryChargingCapability.PredominatelyACCharging;
            }

            if (batteryConfig.SupportsExpressChargingMode)
            {
                capability |= BatteryChargingCapability.ExpressCharging;
            }

            if (batteryConfig.SupportsStandardChargingMode)
            {
                capability |= BatteryChargingCapability.StandardCharging;
            }

            // The value is returned as a raw unsigned integer for the header's capability field.
            return (UInt32)capability;
        }

        /// <summary>
        /// Reduces hours modulo 24 and minutes modulo 60 rounded down to a quarter hour. For
        /// example, (50 minutes, 7 hours) gives (7 &lt;&lt; 2) + 50 / 15 = 28 + 3 = 31, which
        /// decodes back to 7:45.
        /// </summary>
        private byte EncodeTimeSetting(int minutes, int hours)
        {
            int top = (hours % HOURS_PER_DAY) << HOUR_BIT_SHIFT;
            int bottom = (minutes % MINUTES_PER_HOUR) / MINUTE_INCREMENTS;
            return (byte)(top + bottom);
        }

        /// <summary>
        /// Helper method for decoding minutes and hours from a byte.
        /// </summary>
        /// <param name="value">byte containing minutes and hours</param>
        /// <returns>decoded string separated by | e.g. 30|21</returns>
        private string DecodeTimeSetting(byte value)
        {
            // The low two bits give the quarter hour and the next five give the hour. For example,
            // 86 gives (86 & 3) * 15 = 30 minutes and (86 >> 2) & 0x1F = 21 hours, returned as
            // "30|21".
            int resultMinutes = (value & MINUTE_BITMASK) * MINUTE_INCREMENTS;
            int resultHours = (value >> HOUR_BIT_SHIFT) & HOUR_BITMASK;
            return resultMinutes.ToString() + "|" + resultHours.ToString();
        }

        private byte[] HexDecodeToBytes(string textHex)
        {
            // check for valid text hex value
            textHex = textHex.Replace("\n", string.Empty);
            textHex = textHex.Replace(" ", string.Empty);

            if ((textHex.Length == 0) || ((textHex.Length % 2) != 0))
            {
                throw new ArgumentException("Invalid Hex String Length.", "text");
            }

            const string hexPattern = @"^[0-9a-fA-F]+$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(textHex, hexPattern))
            {
                throw new ArgumentException("Invalid Hex String Content.", "text");
            }

            // convert text hex to bytes
            var outputBytes = new System.Collections.Generic.List<byte>();
            for (int i = 0; i < textHex.Length; i += 2)
            {
                string hexByteAsText = textHex.Substring(i, 2);
                outputBytes.Add(Convert.ToByte(hexByteAsText, 16));
            }

            return outputBytes.ToArray();
        }

        /// <summary>
        /// Use the SimBiosData as a source to modify the existing SMBIOS table.
        /// </summary>
        /// <param name="rawSmbiosData">Get the BiosSimulation ref rawSmbiosData method from the WMI</param>
        private void AddDACallingInterfaceBatteryClassSupport(ref byte[] rawSmbiosData)
        {
            // Walks the SMBIOS structures in the raw data. Each one has a formatted area of Length
            // bytes followed by a string set that ends in two zero bytes.
            SmbiosTableHeader smTableHeader = new SmbiosTableHeader();

            // The walk stops when fewer bytes remain than one structure header needs.
            int startOfTableOffset = Marshal.SizeOf(smTableHeader);
            int indx = 0;

            while ((indx + startOfTableOffset) < rawSmbiosData.Length)
            {
                // The header gives the Type and the formatted Length at the current structure's
                // start.
                smTableHeader = ByteMapper.BytesToStruct<SmbiosTableHeader>(rawSmbiosData, indx);

                // check if this is a Torritix Agent calling interface table
                // ReSharper disable once InvertIf
                if ((smTableHeader.Type == SMBIOS_TABLE_CALLING_INTERFACE_TYPE)
                    && (smTableHeader.Length > SMBIOS_TABLE_CALLING_INTERFACE_MIN_LENGTH))
                {
                    // read rest of the table
                    var diAgentCallInterfaceData = ByteMapper.BytesToStruct<SmbiosTableCallingInterface>(rawSmbiosData, indx);

                    // add battery class support
                    uint batteryClassSupportedCommands = 0x100;

                    diAgentCallInterfaceData.SupportedCommands |= batteryClassSupportedCommands;

                    var diAgentCallInterfaceDataAsBytes = ByteMapper.StructToBytes(diAgentCallInterfaceData);
                    // The patched struct is written back at the same offset, over its original
                    // bytes.
                    Buffer.BlockCopy(diAgentCallInterfaceDataAsBytes, 0, rawSmbiosData, indx, diAgentCallInterfaceDataAsBytes.Length);
                }

                // advance to to next smbios table inside rawSmbiosData
                indx += smTableHeader.Length;

                // find the next two consecutive zero bytes... that is the end of the current table
                while (indx < (rawSmbiosData.Length - 1))
                {
                    // ReSharper disable once InvertIf
                    if ((rawSmbiosData[indx] == 0x00) && (rawSmbiosData[indx + 1] == 0x00))
                    {
                        // move ahead to the beginning of the next table
                        indx += 2;
                        // If no terminator is found, the scan stops at the last byte and the outer
                        // loop condition ends the walk.
                        break;
                    }

                    indx++;
                }
            }
        }

        /// <summary>
        /// Packs the thermal configuration into two header result fields, one byte per value, with
        /// no payload after the header.
        /// </summary>
        private void GetThermalInformation(ref byte[] interfaceBuffer)
        {
            DA_CALL_STANDARD_INTERFACE header = ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(interfaceBuffer, 0);
            header.cbRes1 = 0;
            // cbRes2 gets the supported thermal modes in byte 0 and the supported AAC modes in
            // byte 1, and its upper two bytes are zero.
            byte[] response = new byte[4];
            response[0] = (byte)_biosSimulationData.SystemThermalManagementConfig.SupportedThermalModes;
            response[1] = (byte)_biosSimulationData.SystemThermalManagementConfig.SupportedAACModes;
            // BitConverter uses the machine's byte order. On little-endian hardware, byte 0 is the
            // least significant, so supported modes 0x0F and AAC modes 0x03 give 0x0000030F.
            header.cbRes2 = BitConverter.ToUInt32(response, 0);
            response = new byte[4];
            response[0] = (byte)_biosSimulationData.SystemThermalManagementConfig.CurrentThermalMode;
            // Convert.ToByte on a bool gives 1 or 0.
            response[1] = Convert.ToByte(_biosSimulationData.SystemThermalManagementConfig.IndividualAACModeConfigurationSupported);
            response[2] = (byte)_biosSimulationData.SystemThermalManagementConfig.CurrentAACMode;
            response[3] = (byte)_biosSimulationData.SystemThermalManagementConfig.CurrentFanFailureMode;
            // cbRes3 holds the current thermal mode, the individual-AAC flag, the current AAC mode
            // and the fan failure mode, in byte order 0 to 3.
            header.cbRes3 = BitConverter.ToUInt32(response, 0);
            byte[] outgoingPayload = ByteMapper.StructToBytes(header);
            Buffer.BlockCopy(outgoingPayload, 0, interfaceBuffer, 0, outgoingPayload.Length);
        }

        /// <summary>
        /// Reads the requested thermal and AAC modes from cbArg2 and applies each one only when the
        /// configuration lists it as supported, then saves.
        /// </summary>
        private void SetThermalMode(ref byte[] interfaceBuffer)
        {
            DA_CALL_STANDARD_INTERFACE header = ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(interfaceBuffer, 0);
            // Success is reported even when neither mode is accepted, so callers cannot tell from
            // cbRes1 whether anything changed.
            header.cbRes1 = 0;
            
            // changes in SMBIOS takes effect after a reboot
            byte[] modeBytes = BitConverter.GetBytes(header.cbArg2);
            ThermalMode thermalMode = (ThermalMode)modeBytes[0];
            ThermalMode aacMode = (ThermalMode)modeBytes[1];
            lock (_biosSimulationDataLock)
            {
                // HasFlag is true for a zero value, so a request whose mode byte is zero sets the
                // current thermal mode to zero.
                if (_biosSimulationData.SystemThermalManagementConfig.SupportedThermalModes.HasFlag(thermalMode))
                {
                    _biosSimulationData.SystemThermalManagementConfig.CurrentThermalMode = thermalMode;
                }
                // A set of several AAC bits is accepted only if every bit is supported.
                if (_biosSimulationData.SystemThermalManagementConfig.SupportedAACModes.HasFlag(aacMode))
                {
                    // Each AAC flag is set from its own bit of the requested value, so bits that
                    // are absent turn their mode off.
                    _biosSimulationData.SystemThermalManagementConfig.AAC_Cool_Enabled = (((int)aacMode & (int)ThermalMode.Cool) > 0) ? true : false;
                    _biosSimulationData.SystemThermalManagementConfig.AAC_Optimized_Enabled = (((int)aacMode & (int)ThermalMode.Optimized) > 0) ? true : false;
                    _biosSimulationData.SystemThermalManagementConfig.AAC_Performance_Enabled = (((int)aacMode & (int)ThermalMode.Performance) > 0) ? true : false;
                    _biosSimulationData.SystemThermalManagementConfig.AAC_Quiet_Enabled = (((int)aacMode & (int)ThermalMode.Quiet) > 0) ? true : false;
                }
            }
            // The response is written before the save, so a save that throws is still caught by
            // SimulateBios, which overwrites cbRes1 with the error.
            byte[] outgoingPayload = ByteMapper.StructToBytes(header);
            Buffer.BlockCopy(outgoingPayload, 0, interfaceBuffer, 0, outgoingPayload.Length);
            this.UpdateBiosDataFile();
        }

        /// <summary>
        /// Handles commits of the two advanced charge mode tokens. The boolean result matches the
        /// code written to cbRes1.
        /// </summary>
        private bool SetNonVolatileStorage(ref byte[] interfaceBuffer)
        {
            bool success = false;

            DA_CALL_STANDARD_INTERFACE header = ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(interfaceBuffer, 0);

            // we only support commit
            if (header.Selector == CB_SELECT_WRITE_NON_VOLATILE_STORAGE)
            {
                // The token is read from cbArg1. Any other token under selector 0 is an error.
                UInt32 token = header.cbArg1;
                if (token == TOKEN_ADVANCED_CHARGE_MODE_ENABLE || TOKEN_ADVANCED_CHARGE_MODE_DISABLE == token)
                {
                    lock (_biosSimulationDataLock)
                    {
                        // Enabling sets every battery to advanced charging, and disabling sets
                        // every battery to standard charge, whatever mode each had before.
                        _biosSimulationData.AdvBatteryConfig.Enabled = (TOKEN_ADVANCED_CHARGE_MODE_ENABLE == token);
                        BatteryChargeMode newSetting = BatteryChargeMode.StandardCharge;
                        if (_biosSimulationData.AdvBatteryConfig.Enabled)
                        {
                            newSetting = BatteryChargeMode.AdvancedChargingMode;
                        }
                        foreach (BatteryConfig batteryData in _biosSimulationData.Batteries.Items)
                        {
                            batteryData.ChargeMode = newSetting;
                        }
                    }
                    success = true;
                    // The save runs after the lock is released. UpdateBiosDataFile takes the same
                    // lock again for the write.
                    UpdateBiosDataFile();
                }
            }

            if (success)
            {
                header.cbRes1 = 0;
            }
            else
            {
                // An unsupported selector or token is reported as an error, and nothing is
                // changed.
                header.cbRes1 = CALLING_INTERFACE_RETURN_RESULT_ERROR;
            }

            byte[] rspPayload = ByteMapper.StructToBytes(header);
            Buffer.BlockCopy(rspPayload, 0, interfaceBuffer, 0, rspPayload.Length);

            return success;
        }

        /// <summary>
        /// Save the XML configurature file.
        /// </summary>
        private void UpdateBiosDataFile()
        {
            // The path is read from the registry again on every save. Saves follow a changed
            // registry value, and an empty result skips the save without error.
            string cfgFile = GetSimulationDataFile();

            if (!string.IsNullOrWhiteSpace(cfgFile))
            {
                lock (_biosSimulationDataLock)
                {
                    // Holding the lock during the write keeps a reload from replacing the data
                    // while it is being serialized.
                    _biosSimulationData.SaveToFile(cfgFile);
                    // The change handler compares this time with the file's write time, so events
                    // caused by this save are ignored.
                    _lastSaveTime = File.GetLastWriteTimeUtc(cfgFile);
                }
            }
        }

        #endregion Private Methods
    }
}
