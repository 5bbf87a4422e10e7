using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.AcpiWmi
{

  /// <summary>
  /// Used by commandlets to get output buffer from ACPIWMI
  /// </summary>
  public static class AcpiWmiUtils
  {
    /// <summary>
    /// Inserts DSCI signature in output buffer.
    /// </summary>
    /// <param name="bufferSize"></param>
    /// <returns></returns>
    public static byte[] GetOutputBuffer(int bufferSize)
    {
      byte[] outputBuffer = null;
      int bufferLengthSize = Marshal.SizeOf(typeof(Int32));
      if (bufferSize > bufferLengthSize)
      {
        outputBuffer = new byte[bufferSize];
        // set the buffer length in the first 4 bytes of the buffer
        int bufferDataLength = bufferSize - bufferLengthSize;
        System.Buffer.BlockCopy(BitConverter.GetBytes(bufferDataLength), 0, outputBuffer, 0, bufferLengthSize);
        // DSCI is the signature for all responses
        byte[] insertBuffer = Encoding.ASCII.GetBytes("DSCI");
        // repeat DSCI
        for (int i = bufferLengthSize; i < outputBuffer.Length; )
        {
          if ((i + insertBuffer.Length) <= outputBuffer.Length)
          {
            System.Buffer.BlockCopy(insertBuffer, 0, outputBuffer, i, insertBuffer.Length);
          }
          i = i + insertBuffer.Length;
        }
      }
      return outputBuffer;
    }
  }

	/// <summary>
	/// Advanced Hybrid Charge Mode's daily settings
	/// </summary>
	public class AdvancedChargeModeDailySettings
	{
		public DayOfWeek DayOfWeek;
		public TimeSetting BeginningOfDay;
		public TimeSetting WorkPeriod;

		public AdvancedChargeModeDailySettings(DayOfWeek day)
		{
			DayOfWeek = day;
			BeginningOfDay = new TimeSetting();
			WorkPeriod = new TimeSetting();
		}

		public override string  ToString()
		{
 			 return DayOfWeek.ToString().PadLeft(12) + ": Beginning of Day(" + BeginningOfDay.ToString() + "), Work Period(" + WorkPeriod.ToString() + ")";
		}
	}//end of class AdvancedChargeModeDailySettings

	/// <summary>
	/// Advanced Hybrid Charge Mode
	/// </summary>
	public class AdvancedChargeMode
	{
		public UInt32 Size;
		public string Version;
		public Dictionary<DayOfWeek, AdvancedChargeModeDailySettings> DailySettings;

		private byte[] _rawBufferData;
		public byte[] RawBufferData
		{
			get { return _rawBufferData; }
		}

		/// <summary>
		/// initialize the class
		/// </summary>
		private void Initialize()
		{
			Size = (UInt32)(Marshal.SizeOf(typeof(DA_CALL_ADVANCED_CHARGE_CONFIGURATION)) - Marshal.SizeOf(Size));
			Version = "01.00";
			DailySettings = new Dictionary<DayOfWeek,AdvancedChargeModeDailySettings>();
			DailySettings.Add(DayOfWeek.Sunday, new AdvancedChargeModeDailySettings(DayOfWeek.Sunday));
			DailySettings.Add(DayOfWeek.Monday, new AdvancedChargeModeDailySettings(DayOfWeek.Monday));
			DailySettings.Add(DayOfWeek.Tuesday, new AdvancedChargeModeDailySettings(DayOfWeek.Tuesday));
			DailySettings.Add(DayOfWeek.Wednesday, new AdvancedChargeModeDailySettings(DayOfWeek.Wednesday));
			DailySettings.Add(DayOfWeek.Thursday, new AdvancedChargeModeDailySettings(DayOfWeek.Thursday));
			DailySettings.Add(DayOfWeek.Friday, new AdvancedChargeModeDailySettings(DayOfWeek.Friday));
			DailySettings.Add(DayOfWeek.Saturday, new AdvancedChargeModeDailySettings(DayOfWeek.Saturday));
			_rawBufferData = null;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public AdvancedChargeMode()
		{
			Initialize();
		}

		/// <summary>
		/// Constructor taking advanced charge configuration struct
		/// </summary>
		/// <param name="advancedChargeModeInfo"></param>
		public AdvancedChargeMode(DA_CALL_ADVANCED_CHARGE_CONFIGURATION advancedChargeModeInfo)
		{
			Initialize();
			Parse(advancedChargeModeInfo);
		}

		/// <summary>
		/// Populates the class with meaningful information based
		/// on the passed in advanced charge configuration struct
		/// </summary>
		/// <param name="advancedChargeModeInfo">Advanced charge configuration struct, should be
		/// obtained from ACPIWMI</param>
		private void Parse(DA_CALL_ADVANCED_CHARGE_CONFIGURATION advancedChargeModeInfo)
		{
			_rawBufferData = ByteMapper.StructToBytes(advancedChargeModeInfo);
			Size = advancedChargeModeInfo.BSize;
			Version = VersionUintToString(advancedChargeModeInfo.Version);
			DailySettings[DayOfWeek.Sunday].BeginningOfDay = (TimeSetting)advancedChargeModeInfo.SundayBoD;
			DailySettings[DayOfWeek.Sunday].WorkPeriod = (TimeSetting)advancedChargeModeInfo.SundayWorkPeriod;
			DailySettings[DayOfWeek.Monday].BeginningOfDay = (TimeSetting)advancedChargeModeInfo.MondayBoD;
			DailySettings[DayOfWeek.Monday].WorkPeriod = (TimeSetting)advancedChargeModeInfo.MondayWorkPeriod;
			DailySettings[DayOfWeek.Tuesday].BeginningOfDay = (TimeSetting)advancedChargeModeInfo.TuesdayBoD;
			DailySettings[DayOfWeek.Tuesday].WorkPeriod = (TimeSetting)advancedChargeModeInfo.TuesdayWorkPeriod;
			DailySettings[DayOfWeek.Wednesday].BeginningOfDay = (TimeSetting)advancedChargeModeInfo.WednesdayBoD;
			DailySettings[DayOfWeek.Wednesday].WorkPeriod = (TimeSetting)advancedChargeModeInfo.WednesdayWorkPeriod;
			DailySettings[DayOfWeek.Thursday].BeginningOfDay = (TimeSetting)advancedChargeModeInfo.ThursdayBoD;
			DailySettings[DayOfWeek.Thursday].WorkPeriod = (TimeSetting)advancedChargeModeInfo.ThursdayWorkPeriod;
			DailySettings[DayOfWeek.Friday].BeginningOfDay = (TimeSetting)advancedChargeModeInfo.FridayBoD;
			DailySettings[DayOfWeek.Friday].WorkPeriod = (TimeSetting)advancedChargeModeInfo.FridayWorkPeriod;
			DailySettings[DayOfWeek.Saturday].BeginningOfDay = (TimeSetting)advancedChargeModeInfo.SaturdayBoD;
			DailySettings[DayOfWeek.Saturday].WorkPeriod = (TimeSetting)advancedChargeModeInfo.SaturdayWorkPeriod;
		}

		/// <summary>
		/// Returns contents of this class in a human readable format
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			foreach (AdvancedChargeModeDailySettings daySetting in DailySettings.Values)
			{
				s.Append(daySetting.ToString() + Environment.NewLine);
			}
			return s.ToString();
		}

		/// <summary>
		/// Converts to DA_CALL_ADVANCED_CHARGE_CONFIGURATION struct;
		/// the opposite of the parse function, this class extracts the class
		/// to a struct.  The struct can then be converted to bytes to set the
		/// charge mode over SMBIOS.
		/// </summary>
		/// <returns></returns>
		public DA_CALL_ADVANCED_CHARGE_CONFIGURATION ToStruct()
		{
			DA_CALL_ADVANCED_CHARGE_CONFIGURATION advChargeSetting = new DA_CALL_ADVANCED_CHARGE_CONFIGURATION();

			advChargeSetting.BSize = Size;
			advChargeSetting.Version = StringToUint32(Version);
			advChargeSetting.SundayBoD = DailySettings[DayOfWeek.Sunday].BeginningOfDay.ToByte();
			advChargeSetting.SundayWorkPeriod = DailySettings[DayOfWeek.Sunday].WorkPeriod.ToByte();
			advChargeSetting.MondayBoD = DailySettings[DayOfWeek.Monday].BeginningOfDay.ToByte();
			advChargeSetting.MondayWorkPeriod = DailySettings[DayOfWeek.Monday].WorkPeriod.ToByte();
			advChargeSetting.TuesdayBoD = DailySettings[DayOfWeek.Tuesday].BeginningOfDay.ToByte();
			advChargeSetting.TuesdayWorkPeriod = DailySettings[DayOfWeek.Tuesday].WorkPeriod.ToByte();
			advChargeSetting.WednesdayBoD = DailySettings[DayOfWeek.Wednesday].BeginningOfDay.ToByte();
			advChargeSetting.WednesdayWorkPeriod = DailySettings[DayOfWeek.Wednesday].WorkPeriod.ToByte();
			advChargeSetting.ThursdayBoD = DailySettings[DayOfWeek.Thursday].BeginningOfDay.ToByte();
			advChargeSetting.ThursdayWorkPeriod = DailySettings[DayOfWeek.Thursday].WorkPeriod.ToByte();
			advChargeSetting.FridayBoD = DailySettings[DayOfWeek.Friday].BeginningOfDay.ToByte();
			advChargeSetting.FridayWorkPeriod = DailySettings[DayOfWeek.Friday].WorkPeriod.ToByte();
			advChargeSetting.SaturdayBoD = DailySettings[DayOfWeek.Saturday].BeginningOfDay.ToByte();
			advChargeSetting.SaturdayWorkPeriod = DailySettings[DayOfWeek.Saturday].WorkPeriod.ToByte();

			return advChargeSetting;
		}

		/// <summary>
		/// Converts a UINT32-formatted version to its string counterpart.
		/// </summary>
		/// <param name="version"></param>
		/// <returns>Converts the version provided to string</returns>
		private string VersionUintToString(UInt32 version)
		{
			StringBuilder s = new StringBuilder();

			byte[] versionByteArray = BitConverter.GetBytes(version);
			foreach (byte b in versionByteArray)
			{
				s.Insert(0, (char)b);
			}
			s.Insert(2, '.');
			return s.ToString();
		}

		/// <summary>
		/// Convert a string to UInt32
		/// </summary>
		/// <param name="version">string</param>
		/// <returns></returns>
		private UInt32 StringToUint32(string version)
		{
			UInt32 retVersion = 0;
			int versionCount = 0;
			for (int i = 0; (i < Marshal.SizeOf(typeof(UInt32))) && (versionCount < version.Length); versionCount++)
			{
				char charValue = version.Substring(versionCount, 1).ToCharArray()[0];
				if (charValue != '.')
				{
					retVersion = (retVersion << 8) + ((byte)charValue);
					i++;
				}
			}//end of for() loop
			return retVersion;
		}
	}//end of class AdvancedChargeMode

	[Obsolete("This has been replaced by BatteryProperty.")]
	public class BatteryCapability
	{
		#region constants

		/// <summary>
		/// Minimum buffer size returned from ACPIWMI.
		/// </summary>
		private const int MINIMUM_BATTERY_INFORMATION_BUFFER_SIZE = 36;

		#endregion

		#region member variables
		/// <summary>
		/// Private capability member, bit fields hold battery capability info
		/// </summary>
		private UInt32 _capability;

		/// <summary>
		/// Used to hold the battery information structure
		/// </summary>
		private byte[] _rawBufferData;

		/// <summary>
		/// Used to hold error
		/// </summary>
		private ErrorEnum _error;

		#endregion

		#region properties

		/// <summary>
		/// Determines if this battery supports standard charging mode
		/// </summary>
		public bool SupportsStandardChargingMode
		{
			get { return this.IsSupported(BatteryInformationBitMasks.StandardCharge); }
		}

		/// <summary>
		/// Determines if this battery supports express charging mode
		/// </summary>
		public bool SupportsExpressChargingMode
		{
			get { return this.IsSupported(BatteryInformationBitMasks.ExpressCharge); }
		}

		/// <summary>
		/// Determines if this battery supports predominantly AC charging mode
		/// </summary>
		public bool SupportsPredominatelyAcChargingMode
		{
			get { return this.IsSupported(BatteryInformationBitMasks.PredominatelyAcUse); }
		}

		/// <summary>
		/// Determines if this battery supports auto (adaptive) charging mode
		/// </summary>
		public bool SupportsAutoChargingMode
		{
			get { return this.IsSupported(BatteryInformationBitMasks.AutoMode); }
		}

		/// <summary>
		/// Determines if this battery supports custom charging mode
		/// </summary>
		public bool SupportsCustomChargingMode
		{
			get { return this.IsSupported(BatteryInformationBitMasks.CustomMode); }
		}

		/// <summary>
		/// Determines if this battery supports permanent long-life mode
		/// </summary>
		public bool SupportsPermanentLongLifeMode
		{
			get { return this.IsSupported(BatteryInformationBitMasks.PermanentLongLifeMode); }
		}

		/// <summary>
		/// Determines if this battery supports advanced charging mode
		/// </summary>
		public bool SupportsAdvancedChargingMode
		{
			get { return this.IsSupported(BatteryInformationBitMasks.AdvancedChargeMode); }
		}

		/// <summary>
		/// The minimum value that the custom start charge threshold
		/// may be set to.
		/// </summary>
		private int _allowableStartChargingLimit = -1;
		public int AllowableStartChargingLimit
		{
			get { return this._allowableStartChargingLimit; }
		}

		/// <summary>
		/// The minimum value that the custom stop charge threshold
		/// may be set to.
		/// </summary>
		private int _allowableStopChargingLimit = -1;
		public int AllowableStopChargingLimit
		{
			get { return this._allowableStopChargingLimit; }
		}

		/// <summary>
		/// The number representing the granularity associated with the battery.
		/// For example, if the custom thresholds can only be set in multiples of
		/// five, then the value returned here will be five.
		/// </summary>
		private int _granularity = -1;
		public int Granularity
		{
			get { return this._granularity; }
		}

		public ErrorEnum Error
		{
			get { return this._error; }
			set { this._error = value; }
		}

		public byte[] RawBufferData
		{
			get { return _rawBufferData; }
		}
		#endregion

		/// <summary>
		/// Private method used to initialize the class to default settings
		/// </summary>
		private void Initialize()
		{
			_capability = 0;
			_allowableStartChargingLimit = -1;
			_allowableStopChargingLimit = -1;
			_granularity = -1;
			_error = ErrorEnum.NoError;
			_rawBufferData = null;
		}

		/// <summary>
		/// Constructor which calls Initialize
		/// </summary>
		public BatteryCapability()
		{
			Initialize();
		}

		/// <summary>
		/// Used for determining if individual bits are set within the capability member
		/// </summary>
		/// <param name="bitMask">BatteryInformationBitMasks to check</param>
		/// <returns></returns>
		private bool IsSupported(BatteryInformationBitMasks bitMask)
		{
			return ((_capability & (uint)bitMask) == (uint)bitMask);
		}

		/// <summary>
		/// Populates the class with meaningful information
		/// </summary>
		/// <param name="batteryInfoExBuffer">Buffer of data returned from ACPIWMI call</param>
		public void Parse(byte[] batteryInfoExBuffer)
		{
			Initialize();

			if (batteryInfoExBuffer == null)
			{
				Error = ErrorEnum.NullInterfaceBuffer;
				return;
			}

			if (batteryInfoExBuffer.Length < MINIMUM_BATTERY_INFORMATION_BUFFER_SIZE)
			{
				Error = ErrorEnum.InvalidInterfaceBuffer;
				return;
			}

			/////////////////////
			// Store entire buffer
			_rawBufferData = batteryInfoExBuffer;

			/////////////////////
			// Extract to structure
			DA_CALL_STANDARD_INTERFACE batteryInformationExStruct =
				ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(batteryInfoExBuffer, 0);

			///////////////////////////////
			//Evaluate return (error) code
			Error = (ErrorEnum)batteryInformationExStruct.cbRes1;

			///////////////////////////////
			// Extract return values into class members
			if (Error == ErrorEnum.NoError)
			{
				//Extract data
				_capability = batteryInformationExStruct.cbRes2;

				//Start and stop thresholds, and granularity only valid if custom charge setting is supported
				if (SupportsCustomChargingMode)
				{
					#region cbRes3
					byte[] customChargeSettings = BitConverter.GetBytes(batteryInformationExStruct.cbRes3);
					_allowableStartChargingLimit = customChargeSettings[0];
					_allowableStopChargingLimit = customChargeSettings[1];
					_granularity = customChargeSettings[2];
					#endregion
				}
			}

		}

		/// <summary>
		/// Get object in a human readable format
		/// </summary>
		/// <returns>String information about the object</returns>
		public override string  ToString()
		{
			 StringBuilder objData = new StringBuilder();

			 objData.Append("Supports standard charging mode:         " + SupportsStandardChargingMode.ToString() + Environment.NewLine);
			 objData.Append("Supports express charging mode:          " + SupportsExpressChargingMode.ToString() + Environment.NewLine);
			 objData.Append("Supports predominately AC charging mode: " + SupportsPredominatelyAcChargingMode.ToString() + Environment.NewLine);
			 objData.Append("Supports auto charging mode:             " + SupportsAutoChargingMode.ToString() + Environment.NewLine);
			 objData.Append("Supports custom charging mode:           " + SupportsCustomChargingMode.ToString() + Environment.NewLine);
			 objData.Append("Supports permanent long-life mode:       " + SupportsPermanentLongLifeMode.ToString() + Environment.NewLine);
			 objData.Append("Supports advanced charging mode:         " + SupportsAdvancedChargingMode.ToString() + Environment.NewLine);
			 objData.Append("Allowable start charging range limit:    " + AllowableStartChargingLimit.ToString() + Environment.NewLine);
			 objData.Append("Allowable stop charging range limit:     " + AllowableStopChargingLimit.ToString() + Environment.NewLine);
			 objData.Append("Granularity (dead band):                 " + Granularity.ToString() + Environment.NewLine);
			 objData.Append("Error:                                   " + Error.ToString() + Environment.NewLine);

			 return objData.ToString();
		}

	}

	/// <summary>
	/// WMI Class used to store and convert the battery charging mode information
	/// </summary>
	[Obsolete("This has been replaced by BatteryProperty.")]
	public class BatteryChargingMode
	{
		#region constants

		/// <summary>
		/// Minimum buffer size returned from ACPIWMI.
		/// </summary>
		private const int BATTERY_CHARGE_MODE_BUFFER_SIZE = 80;

		#endregion

		#region member variables

		/// <summary>
		/// Used to hold battery information
		/// </summary>
		private byte[] _rawBufferData;

		/// <summary>
		/// Used to hold error
		/// </summary>
		private ErrorEnum _error;

		/// <summary>
		/// Advanced Hybrid Mode configurations
		/// </summary>
		private AdvancedChargeMode _advancedCharge;

		private int _sizeOfAdvancedChargeStruct = Marshal.SizeOf(typeof(DA_CALL_ADVANCED_CHARGE_CONFIGURATION));
		private int _sizeOfChargeModeGetHeaderStruct = Marshal.SizeOf(typeof(DA_CALL_CHARGE_MODE_HEADER));

		#endregion

		#region propeties

		/// <summary>
		/// Private variable containing the current set charging mode
		/// </summary>
		private BatteryChargingModeEnum _chargingMode = BatteryChargingModeEnum.Unknown;
		/// <summary>
		/// Returns the currently set charging mode
		/// </summary>
		public BatteryChargingModeEnum CurrentChargingMode
		{
			get { return _chargingMode; }
		}

		/// <summary>
		/// Private variable containing the minimum battery charge value required
		/// to begin charging a battery.
		/// </summary>
		private int _currentStartChargingLimit = -1;
		/// <summary>
		/// Returns the minimum battery charge value required to begin charging the battery
		/// </summary>
		public int CurrentStartChargingLimit
		{
			get { return this._currentStartChargingLimit; }
		}

		/// <summary>
		/// Private variable containing the battery charge value required to stop charging
		/// </summary>
		private int _currentStopChargingLimit = -1;
		/// <summary>
		/// Returns the battery charge value required to stop charging the battery
		/// </summary>
		public int CurrentStopChargingLimit
		{
			get { return this._currentStopChargingLimit; }
		}

		/// <summary>
		/// Advanced Hybrid Mode configuration
		/// </summary>
		public AdvancedChargeMode AdvancedChargeMode
		{
			get { return this._advancedCharge; }
		}

		public ErrorEnum Error
		{
			get { return this._error; }
			set { this._error = value; }
		}

		public byte[] RawBufferData
		{
			get { return _rawBufferData; }
		}

		#endregion

		/// <summary>
		/// Private method used to initialize the class to default settings
		/// </summary>
		private void Initialize()
		{
			_chargingMode = BatteryChargingModeEnum.Unknown;
			_currentStartChargingLimit = -1;
			_currentStopChargingLimit = -1;
			_advancedCharge = null;
			_error = ErrorEnum.NoError;
			_rawBufferData = null;

		}

		/// <summary>
		/// Constructor which calls Initialize
		/// </summary>
		public BatteryChargingMode()
		{
			Initialize();
		}

		/// <summary>
		/// Get object in a human readable format
		/// </summary>
		/// <returns>String information about the object</returns>
		public override string  ToString()
		{
			 StringBuilder objData = new StringBuilder();

			 objData.Append("Current charging mode:                " + CurrentChargingMode.ToString() + Environment.NewLine);
			 if (CurrentChargingMode == BatteryChargingModeEnum.Custom)
			 {
				 objData.Append("Current start charging range limit:   " + CurrentStartChargingLimit.ToString() + Environment.NewLine);
				 objData.Append("Current stop charging range limit:    " + CurrentStopChargingLimit.ToString() + Environment.NewLine);
			 }
			 if (CurrentChargingMode == BatteryChargingModeEnum.AdvancedCharge)
			 {
				 objData.Append("Advanced Charging Mode:               ");
				 if (AdvancedChargeMode == null)
				 {
					 objData.Append("<null>" + Environment.NewLine);
				 }
				 else
				 {
					 objData.Append(Environment.NewLine + AdvancedChargeMode.ToString() + Environment.NewLine);
				 }
			 }
			 objData.Append("Error:                                   " + Error.ToString() + Environment.NewLine);

			 return objData.ToString();
		}

		/// <summary>
		/// Populates the class with meaningful information
		/// </summary>
		/// <param name="batteryInfoExBuffer">Buffer of data returned from ACPIWMI call</param>
		public void Parse(byte[] batteryInfoExBuffer)
		{
			Initialize();

			if (batteryInfoExBuffer == null)
			{
				Error = ErrorEnum.NullInterfaceBuffer;
				return;
			}

			if (batteryInfoExBuffer.Length < BATTERY_CHARGE_MODE_BUFFER_SIZE)
			{
				Error = ErrorEnum.InvalidInterfaceBuffer;
				return;
			}

			/////////////////////
			// Store entire buffer
			_rawBufferData = batteryInfoExBuffer;

			/////////////////////
			// Extract to structure
			DA_CALL_CHARGE_MODE_HEADER batteryChargeModeStruct
				= ByteMapper.BytesToStruct<DA_CALL_CHARGE_MODE_HEADER>(RawBufferData, 0);

			///////////////////////////////
			//Evaluate return (error) code
			Error = (ErrorEnum)batteryChargeModeStruct.cbRes1;
			_chargingMode = (BatteryChargingModeEnum)batteryChargeModeStruct.ChargeMode;
			if ((CurrentChargingMode < BatteryChargingModeEnum.StandardCharge) || (CurrentChargingMode > BatteryChargingModeEnum.AdvancedCharge))
			{
				_chargingMode = BatteryChargingModeEnum.Unknown;
			}

			if (CurrentChargingMode == BatteryChargingModeEnum.Custom)
			{
				_currentStartChargingLimit = batteryChargeModeStruct.StartChargingLimit;
				_currentStopChargingLimit = batteryChargeModeStruct.StopChargingLimit;
			}

			if (CurrentChargingMode == BatteryChargingModeEnum.AdvancedCharge)
			{
				UInt32 minBufferLengthIfAdvChargeEnabled = (UInt32)(
					_sizeOfAdvancedChargeStruct
					+ _sizeOfChargeModeGetHeaderStruct);

				Int32 advChargeIndex = batteryChargeModeStruct.cbArg2;
				if ((batteryInfoExBuffer.Length < minBufferLengthIfAdvChargeEnabled)
					|| ((advChargeIndex + _sizeOfAdvancedChargeStruct) > batteryInfoExBuffer.Length))
				{
					Initialize();
					_error = ErrorEnum.InvalidInterfaceBuffer;
					return;
				}

				DA_CALL_ADVANCED_CHARGE_CONFIGURATION advCharge = ByteMapper.BytesToStruct<DA_CALL_ADVANCED_CHARGE_CONFIGURATION>(
					batteryInfoExBuffer, advChargeIndex);
				_advancedCharge = new AdvancedChargeMode(advCharge);
			}

		}
	}//end of class BatteryChargingMode

	public class BatteryHealth
	{
		#region constants

		/// <summary>
		/// Minimum buffer size returned from ACPIWMI.
		/// </summary>
		private const int MINIMUM_BATTERY_INFORMATION_BUFFER_SIZE = 36;

		#endregion

		#region constants

		/// <summary>
		/// Indices within the bytes returned from cbRes2 holding battery status and settings
		/// </summary>
		private const int INDEX_BATTERY_STATUS = 0;
		private const int INDEX_AC_LINE_STATUS = 1;
		private const int INDEX_BATTERY_OPTIONS = 2;
		private const int INDEX_PERMANENT_FAILURE = 3;

		/// <summary>
		/// Indices within the bytes returned from cbRes3 holding battery status information
		/// </summary>
		private const int INDEX_CHARGE_REMAINING = 0;
		private const int INDEX_BATTERY_FLAG = 1;
		private const int INDEX_HEALTH_INFORMATION = 2;
		private const int INDEX_HEALTH_PERCENTAGE = 3;

		#endregion

		#region properties

		/// <summary>
		/// Public variable containing status
		/// </summary>
		public BatteryStatusEnum Status { get; private set; }

		/// <summary>
		/// Public variable containing AC Line status
		/// </summary>
		public AcLineStatusEnum AcLineStatus { get; private set; }

		/// <summary>
		/// Indicates whether or not to interpret Health Information bits
		/// </summary>
		public bool HealthInformationAvailable { get; private set; }

		/// <summary>
		/// Indicates whether or not to interpret the failure information bits
		/// </summary>
		public bool FailureInformationAvailable { get; private set; }

		/// <summary>
		/// Public variable containing failure code
		/// </summary>
		public BatteryFailureCodeEnum FailureInformation { get; private set; }

		/// <summary>
		/// Charge remaining as a percentage
		/// </summary>
		public int ChargeRemainingPercentage { get; private set; }

		/// <summary>
		/// Flag Indicating if battery is ‘high’
		/// </summary>
		public bool FlagHigh { get; private set; }

		/// <summary>
		/// Flag Indicating if battery is ‘low’
		/// </summary>
		public bool FlagLow { get; private set; }

		/// <summary>
		/// Flag Indicating if battery is ‘critical’
		/// </summary>
		public bool FlagCritical { get; private set; }

		/// <summary>
		/// Flag Indicating if battery is charging
		/// </summary>
		public bool FlagCharging { get; private set; }

		/// <summary>
		/// Flag Indicating if no battery is installed
		/// </summary>
		public bool FlagNoBatteryInstalled { get; private set; }

		/// <summary>
		/// Public variable containing health information
		/// </summary>
		public BatteryHealthEnum HealthInformation { get; private set; }

		/// <summary>
		/// Health percentage
		/// </summary>
		public int HealthAsPercentage { get; private set; }

		/// <summary>
		/// Public variable containing charge time unit
		/// </summary>
		public BatteryChargeTimeUnitEnum ChargeTimeUnit { get; private set; }

		/// <summary>
		/// Public variable containing charge time remaining
		/// </summary>
		public int ChargeTimeRemaining { get; private set; }

		/// <summary>
		/// Public variable reporting advanced battery information not available -- charge time unit should
		/// be ignored because battery could not report its usage (e.g. battery may be plugged in or there may
		/// be a power supply that is unable to report usage)
		/// </summary>
		public bool BatteryLifeUnknown { get; private set; }

		/// <summary>
		/// Public variable containing error whose value is set by calling Parse method
		/// </summary>
		public ErrorEnum Error { get; set; }

		/// <summary>
		/// Used for diagnostic purposes -- contains a copy of the raw data
		/// </summary>
		public byte[] RawBufferData { get; private set; }

		#endregion

		/// <summary>
		/// Private method used to initialize the class to default settings
		/// </summary>
		private void Initialize()
		{
			Status = BatteryStatusEnum.Unknown;
			AcLineStatus = AcLineStatusEnum.Unknown;
			HealthInformationAvailable = false;
			FailureInformationAvailable = false;
			FailureInformation = BatteryFailureCodeEnum.NoFailure;
			ChargeRemainingPercentage = -1;
			FlagHigh = false;
			FlagLow = false;
			FlagCritical = false;
			FlagCharging = false;
			FlagNoBatteryInstalled = false;
			HealthInformation = BatteryHealthEnum.Unknown;
			HealthAsPercentage = -1;
			ChargeTimeUnit = BatteryChargeTimeUnitEnum.Minutes;
			ChargeTimeRemaining = -1;
			BatteryLifeUnknown = false;
			Error = ErrorEnum.NoError;
			RawBufferData = null;
		}

		/// <summary>
		/// Constructor which calls Initialize
		/// </summary>
		public BatteryHealth()
		{
			Initialize();
		}

		/// <summary>
		/// Constructor that calls Initialize and Parse
		/// </summary>
		/// <param name="batteryInfoExBuffer">Data returned by ACPIWMI calls</param>
		public BatteryHealth(byte[] batteryInfoExBuffer)
		{
			Initialize();
			Parse(batteryInfoExBuffer);
		}

		/// <summary>
		/// Populates the class with meaningful information
		/// </summary>
		/// <param name="batteryInfoExBuffer">Buffer of data returned from ACPIWMI call</param>
		public void Parse(byte[] batteryInfoExBuffer)
		{
			Initialize();

			/////////////////////////////////
			// Verify that we've been passed a valid buffer to parse

			if (batteryInfoExBuffer == null)
			{
				Error = ErrorEnum.NullInterfaceBuffer;
				return;
			}

			if (batteryInfoExBuffer.Length < MINIMUM_BATTERY_INFORMATION_BUFFER_SIZE)
			{
				Error = ErrorEnum.InvalidInterfaceBuffer;
				return;
			}

			/////////////////////
			// Extract to structure
			DA_CALL_STANDARD_INTERFACE batteryInformationStruct =
				ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(batteryInfoExBuffer, 0);


			//////////////////////
			// Save a copy of the raw data
			RawBufferData = batteryInfoExBuffer;

			///////////////////////////////
			//Evaluate return (error) code
			Error = (ErrorEnum)batteryInformationStruct.cbRes1;

			/////////////////////////
			//Store status and settings from cbRes2
			byte[] batteryStatus = BitConverter.GetBytes(batteryInformationStruct.cbRes2);

			//Status
			if (batteryStatus[INDEX_BATTERY_STATUS] > (Byte)BatteryStatusEnum.Charging)
			{
				Status = BatteryStatusEnum.Unknown;
			}
			else
			{
				Status = (BatteryStatusEnum)batteryStatus[INDEX_BATTERY_STATUS];
			}

			//AC Line Status
			if (batteryStatus[INDEX_AC_LINE_STATUS] > (Byte)AcLineStatusEnum.Unknown)
			{
				AcLineStatus = AcLineStatusEnum.Unknown;
			}
			else
			{
				AcLineStatus = (AcLineStatusEnum)batteryStatus[INDEX_AC_LINE_STATUS];
			}

			//Battery Options
			HealthInformationAvailable = ((batteryStatus[INDEX_BATTERY_OPTIONS] & (Byte)BatteryInformationBitMasks.HealthInformationAvailable) == (Byte)BatteryInformationBitMasks.HealthInformationAvailable);
			FailureInformationAvailable = ((batteryStatus[INDEX_BATTERY_OPTIONS] & (Byte)BatteryInformationBitMasks.FailureInformationAvailable) == (Byte)BatteryInformationBitMasks.FailureInformationAvailable);

			//Failure code
			if (batteryStatus[INDEX_PERMANENT_FAILURE] <= (Byte)BatteryFailureCodeEnum.NonTorritixApprovedBattery)
			{
				FailureInformation = (BatteryFailureCodeEnum)batteryStatus[INDEX_PERMANENT_FAILURE];
			}

			/////////////////////////////
			//Break cbRes3 into bytes
			byte[] batteryInformation = BitConverter.GetBytes(batteryInformationStruct.cbRes3);

			//ChargeRemainingPercentage
			ChargeRemainingPercentage = batteryInformation[INDEX_CHARGE_REMAINING];

			//Flags
			FlagHigh = ((batteryInformation[INDEX_BATTERY_FLAG] & (byte)BatteryInformationBitMasks.FlagHigh) == (byte)BatteryInformationBitMasks.FlagHigh);
			FlagLow = ((batteryInformation[INDEX_BATTERY_FLAG] & (byte)BatteryInformationBitMasks.FlagLow) == (byte)BatteryInformationBitMasks.FlagLow);
			FlagCritical = ((batteryInformation[INDEX_BATTERY_FLAG] & (byte)BatteryInformationBitMasks.FlagCritical) == (byte)BatteryInformationBitMasks.FlagCritical);
			FlagCharging = ((batteryInformation[INDEX_BATTERY_FLAG] & (byte)BatteryInformationBitMasks.FlagCharging) == (byte)BatteryInformationBitMasks.FlagCharging);
			FlagNoBatteryInstalled = ((batteryInformation[INDEX_BATTERY_FLAG] & (byte)BatteryInformationBitMasks.FlagNoBatteryInstalled) == (byte)BatteryInformationBitMasks.FlagNoBatteryInstalled);

			//Health Information
			if (batteryInformation[INDEX_HEALTH_INFORMATION] > (Byte)BatteryHealthEnum.Normal)
			{
				HealthInformation = BatteryHealthEnum.Unknown;
			}
			else
			{
				HealthInformation = (BatteryHealthEnum)batteryInformation[INDEX_HEALTH_INFORMATION];
			}

			//Health as percentage
			HealthAsPercentage = batteryInformation[INDEX_HEALTH_PERCENTAGE];

			UInt16 chargeTimeRemaining = (UInt16)(batteryInformationStruct.cbRes4 & 0XFFFF);

			BatteryLifeUnknown = (chargeTimeRemaining == UInt16.MaxValue);

			ChargeTimeUnit = ((chargeTimeRemaining & (int)BatteryInformationBitMasks.ChargeTimeUnit) == 0) ? BatteryChargeTimeUnitEnum.Seconds : BatteryChargeTimeUnitEnum.Minutes;

			ChargeTimeRemaining = chargeTimeRemaining & (int)BatteryInformationBitMasks.ChargeTimeRemaining;
		}

		/// <summary>
		/// Get object in a human readable format
		/// </summary>
		/// <returns>String information about the object</returns>
		public override string ToString()
		{
			StringBuilder objData = new StringBuilder();

			objData.Append("Status:                        " + Status.ToString() + Environment.NewLine);
			objData.Append("AC Line Status:                " + AcLineStatus.ToString() + Environment.NewLine);
			objData.Append("Health Information Available:  " + HealthInformationAvailable.ToString() + Environment.NewLine);
			objData.Append("Failure Information Available: " + FailureInformationAvailable.ToString() + Environment.NewLine);
			objData.Append("Failure Information:           " + FailureInformation.ToString() + Environment.NewLine);
			objData.Append("Charge Remaining Percentage:   " + ChargeRemainingPercentage.ToString() + Environment.NewLine);
			objData.Append("Flag High:                     " + FlagHigh.ToString() + Environment.NewLine);
			objData.Append("Flag Low:                      " + FlagLow.ToString() + Environment.NewLine);
			objData.Append("Flag Critical:                 " + FlagCritical.ToString() + Environment.NewLine);
			objData.Append("Flag Charging:                 " + FlagCharging.ToString() + Environment.NewLine);
			objData.Append("Flag No Battery Installed:     " + FlagNoBatteryInstalled.ToString() + Environment.NewLine);
			objData.Append("Health Information:            " + HealthInformation.ToString() + Environment.NewLine);
			objData.Append("Health as Percentage:          " + HealthAsPercentage.ToString() + Environment.NewLine);
			objData.Append("Charge Time Unit:              " + ChargeTimeUnit.ToString() + Environment.NewLine);
			objData.Append("Charge Time Remaining:         " + ChargeTimeRemaining.ToString() + Environment.NewLine);
			objData.Append("Battery Life Unknown:          " + BatteryLifeUnknown.ToString() + Environment.NewLine);
			objData.Append("Error:                         " + Error.ToString() + Environment.NewLine);

			return objData.ToString();
		}

	}

	/// <summary>
	/// Used to determine the battery location
	/// </summary>
	[Obsolete("This has been replaced by BatteryProperty.")]
	public class BatteryLocation
	{
		#region constants

		/// <summary>
		/// Minimum buffer size returned from ACPIWMI.
		/// </summary>
		private const int MINIMUM_BATTERY_INFORMATION_BUFFER_SIZE = 36;

		#endregion

		#region properties

		/// <summary>
		/// Public variable containing battery location
		/// </summary>
		public BatteryLocationEnum Location { get; private set; }

		/// <summary>
		/// Public variable containing error whose value is set by calling Parse method
		/// </summary>
		public ErrorEnum Error { get; private set; }

		/// <summary>
		/// Used for debugging purposes -- contains raw data the class was initialized with
		/// </summary>
		public byte[] RawBufferData { get; private set; }

		#endregion

		/// <summary>
		/// Private method used to initialize the class to default settings
		/// </summary>
		private void Initialize()
		{
			Location = BatteryLocationEnum.Unknown;
			Error = ErrorEnum.Unknown;
			RawBufferData = null;
		}

		/// <summary>
		/// Constructor which calls Initialize
		/// </summary>
		public BatteryLocation()
		{
			Initialize();
		}

		/// <summary>
		/// Get object in a human readable format
		/// </summary>
		/// <returns>String information about the object</returns>
		public override string ToString()
		{
			StringBuilder objData = new StringBuilder();

			objData.Append("Location:   " + Location.ToString() + Environment.NewLine);
			objData.Append("Error:      " + Error.ToString() + Environment.NewLine);

			return objData.ToString();
		}

		/// <summary>
		/// Populates the class with meaningful information
		/// </summary>
		/// <param name="batteryInfoExBuffer">Buffer of data returned from ACPIWMI call</param>
		public void Parse(byte[] batteryInfoExBuffer)
		{
			Initialize();

			if (batteryInfoExBuffer == null)
			{
				Error = ErrorEnum.NullInterfaceBuffer;
				return;
			}

			if (batteryInfoExBuffer.Length < MINIMUM_BATTERY_INFORMATION_BUFFER_SIZE)
			{
				Error = ErrorEnum.InvalidInterfaceBuffer;
				return;
			}

			//Store entire buffer
			RawBufferData = batteryInfoExBuffer;

			/////////////////////
			// Extract to structure
			DA_CALL_STANDARD_INTERFACE batteryInformationExStruct =
				ByteMapper.BytesToStruct<DA_CALL_STANDARD_INTERFACE>(RawBufferData, 0);

			///////////////////////////////
			//Evaluate return (error) code
			Error = (ErrorEnum)batteryInformationExStruct.cbRes1;

			///////////////////////////////
			// Extract return value into class members
			if (Error == ErrorEnum.NoError)
			{
				//Status
				byte externalDetectValue = (byte)(batteryInformationExStruct.cbRes2 & 0xFF);

				if (externalDetectValue > (byte)BatteryLocationEnum.ModuleBay)
				{
					Location = BatteryLocationEnum.Unknown;
				}
				else
				{
					Location = (BatteryLocationEnum)externalDetectValue;
				}

			}

		}

	}
}
