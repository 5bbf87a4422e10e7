/*
 * Decodes and encodes a battery peak-shift schedule exchanged with the firmware as byte buffers.
 * PeakShift.Parse resets every field and checks the buffer. It then reads a header at offset 0
 * that carries the result code, enabled flag, thresholds and the offset of the configuration
 * block. Next it maps that block and fills one PeakShiftDailySettings per weekday with start, end
 * and charge times. ToStruct goes the other way, packing Version and the per-day times into a
 * DA_CALL_PEAK_SHIFT_CONFIGURATION. Version travels as a uint holding its characters as bytes,
 * converted by VersionUintToString and StringToUint.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Torritix.CommandPowerManager.AcpiWmi
{
    /// <summary>
    /// Peak Shift daily settings
    /// </summary>
    public class PeakShiftDailySettings
    {
        /// <summary>
        /// Day of the week for this instance
        /// </summary>
        public DayOfWeek DayOfWeek;

        /// <summary>
        /// The start of the discharge time for the given day
        /// </summary>
        public TimeSetting StartTime;

        /// <summary>
        /// The end of the discharge time for the given day
        /// </summary>
        public TimeSetting EndTime;

        /// <summary>
        /// The end of the charge time for the given day
        /// </summary>
        public TimeSetting ChargeTime;

        /// <summary>
        /// Create an instance to manage peak shift daily settings
        /// </summary>
        /// <param name="day">Day of the week for this instance</param>
        public PeakShiftDailySettings(DayOfWeek day)
        {
            // Each instance gets its own three TimeSetting values, so changing one day's times
            // never touches another day.
            DayOfWeek = day;
            StartTime = new TimeSetting();
            EndTime = new TimeSetting();
            ChargeTime = new TimeSetting();
        }


        /// <summary>
        /// ToString overide to string representaiton of PeakShiftDailySettings
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            // PadLeft(15) right-aligns the day label. Example: "Monday: " is 8 characters and gets
            // 7 leading spaces, while "Wednesday: " gets 4, so the time columns line up from day
            // to day.
            return (DayOfWeek.ToString() + ": ").PadLeft(15) + "Start Time(" + StartTime.ToString() + "), End Time(" + EndTime.ToString() + "), Charge Time(" + ChargeTime.ToString() + ")";
        }
    }

    /// <summary>
    /// Peak Shift
    /// </summary>
    public class PeakShift
    {
        /// <summary>
        /// Peak Shift table version. The current version is 01.00
        /// </summary>
        public string Version;

        /// <summary>
        /// Peak Shift enabled flag. True = Peak Shift enabled.
        /// </summary>
        public bool PeakShiftEnabled;

        /// <summary>
        /// Peak Shift battery threshold. Range is from 15 (minimum) - 75 (maximum) and in increments of 5
        /// </summary>
        public byte BatteryThreshold;

        /// <summary>
        /// Peak Shift lower threshold limit.
        /// e.g. The range of lower and upper threshold limit = 10 - 50(but not less than), 55- 90(but not more than),
        /// 95-100(not configurable), and in increments of 5. Following condition needs t be satisfied : 
        /// Lower Threshold + 10 <= Upper <= 100
        /// </summary>
        public byte LowerThreshold;

        /// <summary>
        /// Peak Shift upper threshold limit 
        /// </summary>
        public byte UpperThreshold;

        /// <summary>
        /// Daily discharge information over a 7 day period
        /// </summary>
        public Dictionary<DayOfWeek, PeakShiftDailySettings> DailySettings;

        /// <summary>
        /// Specify the error status returned by the platform (BIOS AML)
        /// </summary>
        public ErrorEnum Error;


        /// <summary>
        /// Stays null until a buffer passes the null and length checks in Parse. After that it
        /// refers to the caller's array itself, not a copy, so later changes to that array show
        /// through RawBufferData.
        /// </summary>
        private byte[] _rawBufferData = null;
        /// <summary>
        /// Expose the raw buffer data passed in to parse
        /// </summary>
        public byte[] RawBufferData
        {
            get
            {
                return _rawBufferData;
            }
        }


        /// <summary>
        /// Peak Shift constructor
        /// </summary>
        public PeakShift()
        {
            Initialize();
        }

        /// <summary>
        /// Peak Shift constructor
        /// </summary>
        /// <param name="batteryInfoExBuffer">BatteryInfoEx buffer</param>
        public PeakShift(byte[] batteryInfoExBuffer)
        {
            Initialize();
            // Parse calls Initialize again, so this gives the same result as constructing an empty
            // instance and then parsing.
            Parse(batteryInfoExBuffer);
        }


        /// <summary>
        /// Initialize Peak Shift
        /// </summary>
        private void Initialize()
        {
            // These defaults are what a Parse that stops early leaves behind: version "01.00",
            // disabled, zero thresholds, seven days with fresh times, and NoError unless the
            // failing step sets Error.
            Version = "01.00";
            PeakShiftEnabled = false;
            BatteryThreshold = 0;
            LowerThreshold = 0;
            UpperThreshold = 0;
            // All seven days are always present, so ToStruct and AssignDailySettings can index any
            // DayOfWeek without a missing-key exception.
            DailySettings = new Dictionary<DayOfWeek, PeakShiftDailySettings>();
            DailySettings.Add(DayOfWeek.Sunday, new PeakShiftDailySettings(DayOfWeek.Sunday));
            DailySettings.Add(DayOfWeek.Monday, new PeakShiftDailySettings(DayOfWeek.Monday));
            DailySettings.Add(DayOfWeek.Tuesday, new PeakShiftDailySettings(DayOfWeek.Tuesday));
            DailySettings.Add(DayOfWeek.Wednesday, new PeakShiftDailySettings(DayOfWeek.Wednesday));
            DailySettings.Add(DayOfWeek.Thursday, new PeakShiftDailySettings(DayOfWeek.Thursday));
            DailySettings.Add(DayOfWeek.Friday, new PeakShiftDailySettings(DayOfWeek.Friday));
            DailySettings.Add(DayOfWeek.Saturday, new PeakShiftDailySettings(DayOfWeek.Saturday));

            this.Error = AcpiWmi.ErrorEnum.NoError;

            _rawBufferData = null;
        }

        
        /// <summary>
        /// Parse a device structure
        /// </summary>
        /// <param name="batteryInfoExBuffer">BatteryInfoEx buffer</param>
        public void Parse(byte[] batteryInfoExBuffer)
        {
            // Resetting first means nothing from an earlier parse survives, whether or not this
            // one succeeds.
            Initialize();

            // confirm the buffer is of non-zero length
            if (batteryInfoExBuffer == null )
            {
                // On a null buffer only Error changes, and RawBufferData stays null.
                Error = ErrorEnum.NullInterfaceBuffer;
                return;
            }

            // confirm the buffer is large enough for a header + Peak Shift settings
            if (batteryInfoExBuffer.Length < Marshal.SizeOf(typeof(DA_CALL_PEAK_SHIFT_GET_HEADER)) + Marshal.SizeOf(typeof(DA_CALL_PEAK_SHIFT_CONFIGURATION)))
            {
                // The buffer must hold at least one header plus one configuration block, even
                // though the block's real position is known only after the header is read.
                Error = ErrorEnum.InvalidInterfaceBuffer;
                return;
            }

            _rawBufferData= batteryInfoExBuffer;

            // Use the header to verify size and return code from request
            DA_CALL_PEAK_SHIFT_GET_HEADER header = Utilities.ByteMapper.BytesToStruct<DA_CALL_PEAK_SHIFT_GET_HEADER>(_rawBufferData, 0);
            // cbArg2 gives the configuration block's byte offset within the buffer, and cbRes1
            // holds the platform's result code. Any value is cast into ErrorEnum, whether or not
            // it names a member.
            uint configOffset = header.cbArg2;
            Error = (ErrorEnum)header.cbRes1;

            // Get Peak Shift configuration settings
            if (Error == ErrorEnum.NoError)
            {
                // Settings are read only when the result code is zero; any other code leaves every
                // field at its default, with Error holding that code.
                int configStructSize = Marshal.SizeOf(typeof(DA_CALL_PEAK_SHIFT_CONFIGURATION));

                // confirm we have room to move the offset and parse the structure
                if ((configOffset >= _rawBufferData.Length) || ((configOffset + configStructSize) > _rawBufferData.Length))
                {
                    // the buffer does not have the required settings
                    string errorText = String.Format("The buffer offset ({0}) and target buffer size ({1}) are greater than the size of the source buffer ({2}).",
                        configOffset,
                        configStructSize,
                        _rawBufferData.Length);

                    // Comparing the uint offset with int sizes widens the arithmetic to long, so a
                    // very large offset cannot wrap around and pass. Example: a 64-byte buffer
                    // with a 40-byte block accepts offsets 0 to 24. When the check fails, a
                    // warning is logged and the method returns with Error still zero and the
                    // settings at their defaults.
                    Utilities.Logger.TryWriteLogText(
                        errorText,
                        EventLogEntryType.Warning,
                        "SYS-PS01");

                    return;
                }

                // Copy peak shift settings
                PeakShiftEnabled = (header.Enabled == 0x01);
                // The enabled flag and the three thresholds come from the header, not from the
                // configuration block. Only a header value of exactly 1 counts as enabled.
                BatteryThreshold = header.BatteryThreshold;
                LowerThreshold = header.LowerThresholdLimit;
                UpperThreshold = header.UpperThresholdLimit;

                // Copy daily configuration
                DA_CALL_PEAK_SHIFT_CONFIGURATION config =Utilities.ByteMapper.BytesToStruct<DA_CALL_PEAK_SHIFT_CONFIGURATION>(batteryInfoExBuffer, (int)configOffset);

                // Version and the 21 daily time bytes come from the block mapped at configOffset
                // and are assigned in order from Sunday to Saturday.
                Version = VersionUintToString(config.Version);
                AssignDailySettings(DayOfWeek.Sunday, config.SundayStartTime, config.SundayEndTime, config.SundayChargeTime);
                AssignDailySettings(DayOfWeek.Monday, config.MondayStartTime, config.MondayEndTime, config.MondayChargeTime);
                AssignDailySettings(DayOfWeek.Tuesday, config.TuesdayStartTime, config.TuesdayEndTime, config.TuesdayChargeTime);
                AssignDailySettings(DayOfWeek.Wednesday, config.WednesdayStartTime, config.WednesdayEndTime, config.WednesdayChargeTime);
                AssignDailySettings(DayOfWeek.Thursday, config.ThursdayStartTime, config.ThursdayEndTime, config.ThursdayChargeTime);
                AssignDailySettings(DayOfWeek.Friday, config.FridayStartTime, config.FridayEndTime, config.FridayChargeTime);
                AssignDailySettings(DayOfWeek.Saturday, config.SaturdayStartTime, config.SaturdayEndTime, config.SaturdayChargeTime);
            }
        }


        /// <summary>
        /// ToString overide to string representaiton of PeakShift
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("PeakShift Version: " + Version + Environment.NewLine);
            sb.Append("PeakShift Enabled: " + PeakShiftEnabled + Environment.NewLine);
            sb.Append("Battery Threshold: " + BatteryThreshold + Environment.NewLine);
            sb.Append("Lower Threshold: " + LowerThreshold + Environment.NewLine);
            sb.Append("Upper Threshold: " + UpperThreshold + Environment.NewLine);

            // Each day prints through PeakShiftDailySettings.ToString, giving one line per day.
            foreach (var config in DailySettings.Values)
            {
                sb.Append(config + Environment.NewLine);
            }

            sb.Append("Error:             " + Error + Environment.NewLine);

            return sb.ToString();
        }


        /// <summary>
        /// Create a structure containing the peak shift configuration.
        /// This can be used to call the Battery Info Ex classs "SetBatteryInformation(BatteryInformationType.PeakShiftConfiguration, value)"
        /// </summary>
        /// <returns>Peak Shift configuration structure</returns>
        public DA_CALL_PEAK_SHIFT_CONFIGURATION ToStruct()
        {
            // The reserved flags are excluded from the size
            DA_CALL_PEAK_SHIFT_CONFIGURATION config = new DA_CALL_PEAK_SHIFT_CONFIGURATION();
            // BSize is the structure's marshalled size minus the marshalled size of BSize itself.
            // Example: if the structure marshals to N bytes and BSize to 4, BSize is N - 4.
            config.BSize = (UInt32)(Marshal.SizeOf(config) - Marshal.SizeOf(config.BSize));

            // Only Version and the daily times are assigned here. PeakShiftEnabled and the
            // thresholds, which Parse reads from the header, are not set in this structure.
            config.Version = StringToUint(Version);

            // Create the daily settsings
            config.SundayStartTime = DailySettings[DayOfWeek.Sunday].StartTime.ToByte();
            config.SundayEndTime = DailySettings[DayOfWeek.Sunday].EndTime.ToByte();
            config.SundayChargeTime = DailySettings[DayOfWeek.Sunday].ChargeTime.ToByte();

            config.MondayStartTime = DailySettings[DayOfWeek.Monday].StartTime.ToByte();
            config.MondayEndTime = DailySettings[DayOfWeek.Monday].EndTime.ToByte();
            config.MondayChargeTime = DailySettings[DayOfWeek.Monday].ChargeTime.ToByte();

            config.TuesdayStartTime = DailySettings[DayOfWeek.Tuesday].StartTime.ToByte();
            config.TuesdayEndTime = DailySettings[DayOfWeek.Tuesday].EndTime.ToByte();
            config.TuesdayChargeTime = DailySettings[DayOfWeek.Tuesday].ChargeTime.ToByte();

            config.WednesdayStartTime = DailySettings[DayOfWeek.Wednesday].StartTime.ToByte();
            config.WednesdayEndTime = DailySettings[DayOfWeek.Wednesday].EndTime.ToByte();
            config.WednesdayChargeTime = DailySettings[DayOfWeek.Wednesday].ChargeTime.ToByte();
            
            config.ThursdayStartTime = DailySettings[DayOfWeek.Thursday].StartTime.ToByte();
            config.ThursdayEndTime = DailySettings[DayOfWeek.Thursday].EndTime.ToByte();
            config.ThursdayChargeTime = DailySettings[DayOfWeek.Thursday].ChargeTime.ToByte();

            config.FridayStartTime = DailySettings[DayOfWeek.Friday].StartTime.ToByte();
            config.FridayEndTime = DailySettings[DayOfWeek.Friday].EndTime.ToByte();
            config.FridayChargeTime = DailySettings[DayOfWeek.Friday].ChargeTime.ToByte();

            config.SaturdayStartTime = DailySettings[DayOfWeek.Saturday].StartTime.ToByte();
            config.SaturdayEndTime = DailySettings[DayOfWeek.Saturday].EndTime.ToByte();
            config.SaturdayChargeTime = DailySettings[DayOfWeek.Saturday].ChargeTime.ToByte();

            return config;
        }


        /// <summary>
        /// Convert a Version unint into a string. e.g. 1 -> "01.00"
        /// </summary>
        /// <param name="version">Version uint input</param>
        /// <returns>String representation</returns>
        private string VersionUintToString(uint version)
        {
            StringBuilder sb = new StringBuilder();

            // GetBytes follows the machine's byte order. On a little-endian machine, 0x30313030
            // gives the bytes 0x30, 0x30, 0x31, 0x30. Inserting each byte at the front reverses
            // them into "0100", and the dot at index 2 then gives "01.00".
            byte[] bytes = BitConverter.GetBytes(version);

            foreach (var b in bytes)
            {
                sb.Insert(0, (char)b);
            }
            // Every byte becomes one character, zero bytes included, so the string always has four
            // characters before the dot and five after it.
            sb.Insert(2, '.');

            return sb.ToString();
        }


        /// <summary>
        /// Convert a Version string to a unint. e.g. "01.00" -> 1 
        /// </summary>
        /// <param name="version">Version string input</param>
        /// <returns>Version uint</returns>
        private UInt32 StringToUint(string version)
        {
            UInt32 result = 0;

            // ASCII encoding turns any non-ASCII character into '?' before the bytes are packed.
            byte[] bytes = Encoding.ASCII.GetBytes(version);

            foreach (var b in bytes)
            {
                // 0x2E is '.', so dots are skipped and each other byte is shifted in at the low
                // end. Example: "01.00" gives 0x30, then 0x3031, 0x303130 and finally 0x30313030,
                // which VersionUintToString turns back into "01.00". Beyond four non-dot
                // characters, the earliest bytes shift out of the top.
                if (b != 0x2e)
                {
                    result = (result << 8) + b;
                }
            }

            return result;
        }


        /// <summary>
        /// Set the daily settings
        /// </summary>
        /// <param name="day">day of the week</param>
        /// <param name="startTime">Start time</param>
        /// <param name="endTime">End time</param>
        /// <param name="chargeTime">Charge time</param>
        private void AssignDailySettings(DayOfWeek day, byte startTime, byte endTime, byte chargeTime)
        {
            // Each raw byte is converted with TimeSetting's explicit cast and replaces the setting
            // that Initialize created for that day.
            DailySettings[day].StartTime = (TimeSetting)startTime;
            DailySettings[day].EndTime = (TimeSetting)endTime;
            DailySettings[day].ChargeTime = (TimeSetting)chargeTime;

        }

    }
}
