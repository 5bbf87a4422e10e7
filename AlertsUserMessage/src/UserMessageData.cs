/*
 * Describes the layout of user message payloads as positions of 16-bit fields, and the code values
 * those fields carry. Four static layout classes give each field's index and the total field
 * count, with Category at index 0 in every layout. Most enums are bit flags, so one ushort Cause,
 * Remedy or Info field can report several conditions at once. UserMessageCategory and
 * BiosEventType are plain codes matched by equality. The classes hold only readonly values and
 * need no setup or call order.
 */
using System;

namespace Torritix.CommandPowerManager.Alerts.UserMessage
{
	/// <summary>
	/// Equivalent to TORRITIX_PE_USER_MESSAGE_DATA_T
	/// </summary>
	public static class UserMessageDataLayout
	{
		/// <summary>
		/// Each value is a position counted in 16-bit fields, not bytes: every field here is one
		/// uint16_t and the indexes step by one.
		/// </summary>
		public static readonly int Category = 0; // uint16_t 
		public static readonly int Info1 = 1; // uint16_t
		public static readonly int Cause = 2; // uint16_t
		public static readonly int Impact = 3; // uint16_t
		public static readonly int Info2 = 4; // uint16_t
		public static readonly int Remedy = 5; // uint16_t
		/// <summary>
		/// DataSize is the last index plus one, so Category at 0 through Remedy at 5 makes six
		/// entries, or twelve bytes.
		/// </summary>
		public static readonly int DataSize = 6; // Add 1
	}
	/// <summary>
	/// Equivalent to TORRITIX_PE_USER_MESSAGE_USB_CTYPE_DATA_T
	/// </summary>
	public static class UsbCUserMessageDataLayout
	{
		public static readonly int Category = 0; // uint16_t 
		public static readonly int BillboardError = 1; // uint16_t 
		public static readonly int TorritixPowerError = 2; // uint16_t 
		public static readonly int TorritixDockError = 3; // uint16_t 
		/// <summary>
		/// Four entries at indexes 0 to 3, eight bytes in all.
		/// </summary>
		public static readonly int DataSize = 4; // Add 1
	}
	/// <summary>
	/// Equivalent to TORRITIX_PE_USER_MESSAGE_FAN_FAILURE_DATA_T
	/// </summary>
	public static class FanFailureUserMessageDataLayout
	{
		public static readonly int Category = 0;//uint16_t
		public static readonly int Cause = 1;//uint16_t
		/// <summary>
		/// Only Category and Cause, so two entries; the wireless charging layout below has the same
		/// shape.
		/// </summary>
		public static readonly int DataSize = 2;// Add 1
	}
	/// <summary>
	/// Equivalent to TORRITIX_PE_USER_MESSAGE_WIRELESS_CHARGING_DATA_T
	/// </summary>
	public static class WirelessChargingUserMessageDataLayout
	{
		public static readonly int Category = 0;//uint16_t
		public static readonly int Cause = 1;//uint16_t
		public static readonly int DataSize = 2;// Add 1
	}

	/// <summary>
	/// Each member is a single distinct bit, so causes combine. For example, BelowSystemMinimum
	/// with UndersizeAdapter gives 0x0A. Test each bit with HasFlag or a mask rather than by
	/// equality.
	/// </summary>
	[Flags]
	public enum AdapterCause : ushort
	{
		AdapterUnknown = 0x1,
		BelowSystemMinimum = 0x2,
		BelowMinimumForExpressCharge = 0x4,
		UndersizeAdapter = 0x8
	}

	[Flags]
	public enum AdapterRemedy : ushort
	{
		AttachCorrectWattageAdapter = 0x1
	}

	[Flags]
	public enum BatteryCause : ushort
	{
		BatteryUnknown = 0x1,
		CommunicationIssue = 0x2,
		HealthGood_Caution1 = 0x4,
		HealthFair_Caution2 = 0x8,
		HealthPoor_Replace = 0x10,
		HealthError_PermFail = 0x20,
		ReserveBatteryInsufficiantPower = 0x40,
		UnsupportedBatterySlice = 0x80
	}

	/// <summary>
	/// Not a Flags type: the values are single codes 0x10 to 0x13, and OR-ing two of them yields no
	/// named member.
	/// </summary>
	public enum BiosEventType : ushort
	{
		KeyOrButton = 0x10,
		StatusChange = 0x11,
		UserMessage = 0x12,
		ThermalEvent = 0x13
	}
	[Flags]
	public enum DockCause : ushort
	{
		UnknownGenericProblem = 0x1,
		UsbConfiguration = 0x2,
		AudioConfiguration = 0x4,
		VideoConfiguration = 0x8,
		IOPortConfiguration = 0x10,
		MediaBay = 0x20,
		AttachedDeviceProblem = 0x40,
		UsbOverCurrent = 0x80,
		DeviceIncompatibility = 0x100,
		BatteryCannotPowerDockingStation = 0x200
	}
	[Flags]
	public enum DockRemedy : ushort
	{
		ReseatSystemInfo2 = 0x1,
		ReseatInfo2Device = 0x2,
		ReseatCauseDevice = 0x4,
		RemoveCauseDevice = 0x8,
		AttachPowerAdapterToDockingStation = 0x10
	}
	[Flags]
	public enum DualAdapterCause : ushort
	{
		DualAdapterError = 0x1,
		PowerIsFromNotebookAdapter = 0x2,
		DockAdapterBelowSystemMinimum = 0x4,
		NotebookAdapterBelowSystemMinimum = 0x8,
		DockAdapterBelowMinimumForExpressCharge = 0x10,
		NotebookAdapterBelowMinimumForExpressCharge = 0x20,
		DockAdapterUnknown = 0x40,
		NotebookAdapterUnknown = 0x80
	}

	/// <summary>
	/// Values for the Cause field in the FanFailureUserMessage data
	/// </summary>
	[Flags]
	public enum FanFailureCause : ushort
	{
		MinimalCpuFanFailure = 0x1,
		MinimalGpuFanFailure = 0x2,
		CatastrophicFanFailure = 0x4
	}

	[Flags]
	public enum Info1Dock : ushort
	{
		Dock = 0x1,
		MediaSlice = 0x2,
		UnknownDevice = 0x4,
		UnsupportedDevice = 0x8,
		Left = 0x10,
		Right = 0x20
	}
	[Flags]
	public enum Info2Dock : ushort
	{
		Dock = 0x1,
		MediaBayDevice = 0x2,
		MediaSlice = 0x4,
		UnknownDevice = 0x8,
		UnsupportedDevice = 0x10,
		UsbDevice = 0x20
	}

	/// <summary>
	/// Implicit values are Off 0, On 1 and UserControlled 2, stored as int rather than the ushort
	/// used by the other enums here.
	/// </summary>
	public enum PolicyValues : int
	{
		Off,
		On,
		UserControlled,
	}

	[Flags]
	public enum UsbCtypeBillboardCause : ushort
	{
		UsbDeviceNotRecognized = 0x1,
		UsbPortIncompatibility = 0x2,
		DisplayPortIncompatibility = 0x4,
		PowerPortIncompatibility = 0x8,
		DockPortDeviceIncompatibility = 0x10,
		DockFirmwareUpdateRequiresReboot = 0x20
	}

	[Flags]
	public enum UsbCtypeDockCause : ushort
	{
		DockAttachmentDisabledSystemPort = 0x1,
		MultipleDocksNotSupported = 0x2,
		UsbCPowerAdapterNotSupported = 0x4,
		UsbCCableCapabilityBelowDockRequirement = 0x8,
		UsbCPortCapabilityBelowDockRequirement = 0x10,
		UsbCCableIncompatibleWithPort = 0x20,
		UsbCPortPartialFuncitonalitySinglePortOnly = 0x40,
		UsbCPortPartialFuncitonalityAlternatePortAvailable = 0x80,
		UsbCPortDockConnectedToDisplayPort = 0x100,
		UsbCDualCCableIsNotSupported = 0x200,
		UsbCDualCCableIsOnlySupported = 0x400,
		UsbCPortSinglePortVideoDataOnly = 0x800,
		/// <summary>
		/// The highest bit used is 0x1000, so all thirteen causes fit in the ushort with bits to
		/// spare.
		/// </summary>
		UsbCDualCDockIsNotCompatible = 0x1000
	}

	[Flags]
	public enum UsbCtypePowerCause : ushort
	{
		PowerAdapterConnectedToNonPowerInput = 0x1,
		PortPowerCapabilityBelowDeviceRequirement = 0x2,
		DockConnectedToNonPowerInput = 0x4
	}
	/// <summary>
	/// These are sequential codes, not bits. No member has the value 0x07, so casting 7 gives an
	/// unnamed value for which Enum.IsDefined returns false.
	/// </summary>
	public enum UserMessageCategory : ushort
	{
		NotebookAdapter = 0x00,
		DockAdapter = 0x01,
		DualAdapter = 0x02,
		NotebookBattery = 0x03,
		SliceBattery = 0x04,
		DualBattery = 0x05,
		Dock = 0x06,
		UsbCtypeStatus = 0x08,
		FanFailure = 0x09,
		DockPower = 0x0A,
		WirelessCharging = 0x0B
	}

	/// <summary>
	/// Two bits, so a value of 0x03 reports both the thermal issue and the coil offset.
	/// </summary>
	[Flags]
	public enum WirelessChargingCause : ushort
	{
		WirelessChargingThermalIssue = 0x01,
		WirelessChargingCoilOffset = 0x02
	}
}
