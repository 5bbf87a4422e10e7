using System;
using System.Runtime.InteropServices;

namespace Torritix.CommandPowerManager.AcpiWmi
{
    /// <summary>
    /// Values for the AC Line Status property of DCOM_MP_BatteryInformation 
    /// (refer to the DCOM_MP_BatteryInformation GUID class).
    /// </summary>
    public enum AcLineStatusEnum : byte
    {
        OffLine = 0x00,
        OnLine = 0x01,
        OnBackupPower = 0x02,
        Unknown = 0xFF
    }

    public enum AmbientLightSensorModes : uint
    {
        Disabled = 0x00000000,
        Enabled = 0x00000001,
        Unknown = 0xFF,
    }

    public enum BatteryChargeSettingEnum : byte
    {
        ChargeMode = 0,
        PeakShift = 1
    }

    public enum BatteryChargeTimeUnitEnum : byte
    {
        Seconds = 0,
        Minutes = 1,
    }
    /// <summary>
    /// Values for the current charge mode property of DCOM_MP_BatteryInformation 
    /// (refer to the DCOM_MP_BatteryInformation GUID class).
    /// </summary>
    public enum BatteryChargingModeEnum : byte
    {
        Reserved = 0x00,
        StandardCharge = 0x01,
        ExpressCharge = 0x02,
        PredominatelyAcUse = 0x03,
        Auto = 0x04,
        Custom = 0x05,
        PermanentLongLife = 0x06,
        AdvancedCharge = 0x07,
        Unknown = 0xFF
    }
    /// <summary>
    /// Class modes supported by battery related library interfaces.
    /// </summary>
    public enum BatteryClassSelectEnum : ushort
    {
        SetDesktopBatteryMode = 0x0010,
        GetDesktopBatteryMode = 0x0011,
        GetBatteryInfoEx = 0x0012,
        SetBatteryInfoEx = 0x0013,
    }

    public enum BatteryExtenderSettingsMemberType
    {
        None,
        IsSupported,
        IsSelected,
        DefaultIsSelected,
        UserValue,
        DefaultUserValue,
        CachedSystemValue,
        CachedSystemPowerSchemeValue
    }

    public enum BatteryExtenderSettingsType
    {
        None,
        MuteSound,
        ScreenBrightness,
        KeyboardIllumination,
        ReduceCPUPower,
        DisableBluetooth,
        DisableWLAN,
        DisableWWAN,
        DisableWiGig
    }

    /// <summary>
    /// Actions on the Battery Extender service
    /// </summary>
    public enum BatteryExtenderServiceAction
    {
        StartService,
        StopService,
        SetAutoStartWithSystem,
        SetDemandStartWithSystem
    }

    /// <summary>
    /// Values for the permanent failure mode property of DCOM_MP_BatteryInformation 
    /// (refer to the DCOM_MP_BatteryInformation GUID class).
    /// </summary>
    public enum BatteryFailureCodeEnum : byte
    {
        NoFailure = 0x00,
        FuseBlown = 0x01,
        CellImbalance = 0x02,
        OverVoltage = 0x03,
        FetInoperative = 0x04,
        CommunicationError = 0x05,
        NonTorritixApprovedBattery = 0x06
    }
    /// <summary>
    /// Values for the battery health property of DCOM_MP_BatteryInformation 
    /// (refer to the DCOM_MP_BatteryInformation GUID class).
    /// </summary>
    public enum BatteryHealthEnum : byte
    {
        ReplacementNeeded = 0x00,
        Caution2 = 0x01,
        Caution1 = 0x02,
        Normal = 0x03,
        Unknown = 0xFF,
    }

    public enum BatteryInfoExEnum : byte
    {
        BatteryChargingMode = 0,
        BatteryLocation,
        BatteryCapability,
        BatteryProperty,
        PeakShift
    }

    public enum BatteryInformationBitMasks : uint
    {
        StandardCharge = 0x01,
        ExpressCharge = 0x02,
        PredominatelyAcUse = 0x04,
        AutoMode = 0x08,
        CustomMode = 0x10,
        PermanentLongLifeMode = 0x20,
        AdvancedChargeMode = 0x40,
        HealthInformationAvailable = 0x01,
        FailureInformationAvailable = 0x02,
        FlagHigh = 0x01,
        FlagLow = 0x02,
        FlagCritical = 0x04,
        FlagCharging = 0x08,
        FlagNoBatteryInstalled = 0x80,
        ChargeTimeRemaining = 0x7FFF,
        ChargeTimeUnit = 0x8000,
    }

    public enum BatteryLocationEnum : byte
    {
        Primary = 0x00,
        BatterySlice = 0x01,
        ModuleBay = 0x02,
        Unknown = 0xFF,
    }
    /// <summary>
    /// Values for the battery status property of DCOM_MP_BatteryInformation 
    /// (refer to the DCOM_MP_BatteryInformation GUID class). A battery status of 
    /// unknown means that there is no battery present in the system.
    /// </summary>
    public enum BatteryStatusEnum : byte
    {
        High = 0x00,
        Low = 0x01,
        Critical = 0x02,
        Charging = 0x03,
        Unknown = 0xFF
    }

    public enum CallingInterfaceClassValueEnum : ushort
    {
        DA_CLASS_00 = 0x0000,
        DA_CLASS_01 = 0x0001,
        DA_CLASS_04 = 0x0004,
        DA_CLASS_08 = 0x0008,
        DA_CLASS_17 = 0x0011,
    }
    /// <summary>
    /// Advanced charge configuration arguments.
    /// The "cb" (i.e., callback) byte fields are composites of a start time (hours 
    /// and minutes), a duration (hours), and a nominal charge time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_ADVANCED_CHARGE_CONFIGURATION
    {
        // Argument structure header
        public UInt32 BSize;
        public UInt32 Version;
        // cbArg1
        public byte SundayBoD;
        public byte SundayWorkPeriod;
        public byte SundayReserved1;
        public byte SundayReserved2;
        // cbArg2
        public byte MondayBoD;
        public byte MondayWorkPeriod;
        public byte MondayReserved1;
        public byte MondayReserved2;
        // cbArg3
        public byte TuesdayBoD;
        public byte TuesdayWorkPeriod;
        public byte TuesdayReserved1;
        public byte TuesdayReserved2;
        // cbArg4
        public byte WednesdayBoD;
        public byte WednesdayWorkPeriod;
        public byte WednesdayReserved1;
        public byte WednesdayReserved2;
        // cbRes1
        public byte ThursdayBoD;
        public byte ThursdayWorkPeriod;
        public byte ThursdayReserved1;
        public byte ThursdayReserved2;
        // cbRes2
        public byte FridayBoD;
        public byte FridayWorkPeriod;
        public byte FridayReserved1;
        public byte FridayReserved2;
        // cbRes3
        public byte SaturdayBoD;
        public byte SaturdayWorkPeriod;
        public byte SaturdayReserved1;
        public byte SaturdayReserved2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_BATTERY_CAPABILITY_HEADER
    {
        // Standard header
        public UInt16 Class;
        public UInt16 Selector;
        // Calling interface arguments
        public byte Command;
        public byte BatteryNumber;
        public byte cbArg1Reserved1;
        public byte cbArg1Reserved2;
        public uint BatteryCapability;
        public uint cbArg3;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public uint cbRes2;
        public byte AllowableStartChargingLimit;
        public byte AllowableStopChargingLimit;
        public byte Granularity;
        public byte cbRes3Reserved;
        public uint cbRes4;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }
    /// <summary>
    /// Almost all fields in the DA_CALL_BATTERY_INFORMATION_HEADER structure 
    /// are multiple byte values. This requires any data retrieved from querying 
    /// an instance of the DCOM_MP_BatteryInformation WMI class to go through 
    /// some processing to translate the multi-byte values into values that make 
    /// more sense.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_BATTERY_INFORMATION_HEADER
    {
        // Standard header
        public UInt16 Class;
        // Calling interface arguments
        public UInt16 BatteryNumber;
        public uint cbArg1;
        public uint cbArg2;
        public uint cbArg3;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public byte BatteryStatus;
        public byte ACLineStatus;
        public byte Options;
        public byte PermanentFailureCode;
        public byte BatteryChargePercentRemaining;
        public byte BatteryFlag;
        public byte BatteryHealthInformation;
        public byte BatteryHealthPercent;
        public Int16 BatteryChargeTimeRemaining;
        public Int16 cbRes4Reserved;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_BATTERY_LOCATION_HEADER
    {
        // Standard header
        public UInt16 Class;
        public UInt16 Selector;
        // Calling interface arguments
        public byte Command;
        public byte BatteryNumber;
        public byte cbArg1Reserved1;
        public byte cbArg1Reserved2;
        public uint cbArg2;
        public uint cbArg3;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public byte Location;
        public byte cbRes2Reserved1;
        public byte cbRes2Reserved2;
        public byte cbRes2Reserved3;
        public uint cbRes3;
        public uint cbRes4;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_BATTERY_PROPERTY_HEADER
    {
        // Standard header
        public UInt16 Class;
        public UInt16 Selector;
        // Calling interface arguments
        public byte Command;
        public byte BatteryNumber;
        public byte cbArg1Reserved1;
        public byte cbArg1Reserved2;
        public uint cbArg2;
        public uint cbArg3;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public byte CurrentChargeMode;
        public byte StartChargingLimit;
        public byte StopChargingLimit;
        public byte cbRes2Reserved1;
        public uint BatteryCapability;
        public byte AllowableStartChargingLimit;
        public byte AllowableStopChargingLimit;
        public byte Granularity;
        public byte Location;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }
    /// <summary>
    /// Battery charge mode arguments.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_CHARGE_MODE_HEADER
    {
        // Standard header
        public UInt16 Class;
        public UInt16 Selector;
        // Calling interface arguments
        public byte Command;
        public byte BatteryNumber;
        public byte cbArg1Reserved1;
        public byte cbArg1Reserved2;
        public byte ChargeMode;
        public byte StartChargingLimit;
        public byte StopChargingLimit;
        public byte cbArg2;
        public uint cbArg3;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public uint cbRes2;
        public byte ActualStartChargingLimit;
        public byte ActualStopChargingLimit;
        public byte cbRes3Reserved1;
        public byte cbRes3Reserved2;
        public uint cbRes4;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_KEYBOARD_ILLUMINATION_FEATURE_INFORMATION
    {
        // Standard header
        public UInt16 Class;
        public UInt16 Selector;
        // Calling interface arguments
        public uint cbArg1;
        public uint cbArg2;
        public uint cbArg3;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public UInt16 SupportedModes;
        public byte cbRes2Reserved;
        public byte IlluminationType;
        public byte SupportedTriggers;
        public byte SupportedTimeoutUnits;
        public byte LightLevels;
        public byte cbRes3Reserved;
        public byte MaximumSeconds;
        public byte MaximumMinutes;
        public byte MaximumHours;
        public byte MaximumDays;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_KEYBOARD_ILLUMINATION_STATE
    {
        // Standard header
        public UInt16 Class;
        public UInt16 Selector;
        // Calling interface arguments
        public byte Subcommand;
        public byte cbArg1Byte1Reserved;
        public byte cbArg1Byte2Reserved;
        public byte cbArg1Byte3Reserved;
        public UInt16 NewMode;
        public byte NewIlluminationTriggers;
        public byte NewTimeout;
        public uint cbArg3;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public UInt16 CurrentMode;
        public byte ActiveTriggers;
        public byte Timeout;
        public byte CurrentALSThreshold;
        public byte CurrentALSReading;
        public byte LightLevel;
        public byte cbRes3Reserved;
        public uint cbRes4;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }
    /// <summary>
    /// Peak shift config arguments.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_PEAK_SHIFT_CONFIGURATION
    {
        // Argument structure header
        public UInt32 BSize;
        public UInt32 Version;
        // cbArg1
        public byte SundayStartTime;
        public byte SundayEndTime;
        public byte SundayChargeTime;
        public byte SundayReserved;
        // cbArg2
        public byte MondayStartTime;
        public byte MondayEndTime;
        public byte MondayChargeTime;
        public byte MondayReserved;
        // cbArg3
        public byte TuesdayStartTime;
        public byte TuesdayEndTime;
        public byte TuesdayChargeTime;
        public byte TuesdayReserved;
        // cbArg4
        public byte WednesdayStartTime;
        public byte WednesdayEndTime;
        public byte WednesdayChargeTime;
        public byte WednesdayReserved;
        // cbRes1
        public byte ThursdayStartTime;
        public byte ThursdayEndTime;
        public byte ThursdayChargeTime;
        public byte ThursdayReserved;
        // cbRes2
        public byte FridayStartTime;
        public byte FridayEndTime;
        public byte FridayChargeTime;
        public byte FridayReserved;
        // cbRes3
        public byte SaturdayStartTime;
        public byte SaturdayEndTime;
        public byte SaturdayChargeTime;
        public byte SaturdayReserved;
    }
    /// <summary>
    /// Peak shift get arguments.
    /// The "cb" (i.e., callback) byte fields are composites of a start time (hours 
    /// and minutes), a duration (hours), and a nominal charge time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_PEAK_SHIFT_GET_HEADER
    {
        // Standard header
        public UInt16 Class;
        public UInt16 Selector;
        // Calling interface arguments
        public uint cbArg1;
        public uint cbArg2;
        public uint cbArg3;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public byte Enabled;
        public byte BatteryThreshold;
        public byte LowerThresholdLimit;
        public byte UpperThresholdLimit;
        public uint cbRes3;
        public uint cbRes4;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }
    /// <summary>
    /// Peak shift set arguments.
    /// The "cb" (i.e., callback) byte fields are composites of a start time (hours 
    /// and minutes), a duration (hours), and a nominal charge time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_PEAK_SHIFT_SET_HEADER
    {
        // Standard header
        public UInt16 Class;
        public UInt16 Selector;
        // Calling interface arguments
        public uint cbArg1;
        public byte Enable;
        public byte NewThreshold;
        public byte cbArg2Byte2;
        public byte cbArg2Byte3;
        public uint BufferLocation;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public uint cbRes2;
        public uint cbRes3;
        public uint cbRes4;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }
    /// <summary>
    /// The standard interface structure contains header elements that are 
    /// the same for all struct types.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DA_CALL_STANDARD_INTERFACE
    {
        // Standard header
        public UInt16 Class;
        public UInt16 Selector;
        // Calling interface arguments
        public uint cbArg1;
        public uint cbArg2;
        public uint cbArg3;
        public uint cbArg4;
        // Return values
        public uint cbRes1;
        public uint cbRes2;
        public uint cbRes3;
        public uint cbRes4;
        // Interface response header
        public uint ArgAttrib;
        public uint BLength;
    }
    /// <summary>
    /// Possible module/media bay statuses - these are the non-BIOS types
    /// returned from querying the invalid BIOS.
    /// </summary>
    public enum DynamicStateDockModuleBay : uint
    {
        Empty = 0,
        Diskette = 1,
        CDROM = 2,
        HardDisk = 3,
        NotPresent = 4,
        LS120 = 5,
        DVD = 6,
        ZipDrive = 7,
        CDRW = 8,
        CDRWDVD = 9,
        Unknown = 15,
    }
    /// <summary>
    /// The individual bits of the Status field provide information about the 
    /// system.
    /// </summary>
    [Flags]
    public enum DynamicStateFlags : uint
    {
        ACAvailable = 0x00000001,
        LidClosed = 0x00000002,
        BatteryAvailable = 0x00000004,
        Docked = 0x00000008,
        MainBatteryCritical = 0x00000010,
        MainBatteryAvailable = 0x00000020,
        AuxBatteryCritical = 0x00000040,
        AuxBatteryAvailable = 0x00000080,
        SCSIAvailable = 0x00000100,
        NetworkAvailable = 0x00000200
    }
    /// <summary>
    /// Location (controlling device) for the diskette drive.
    /// </summary>
    public enum DynamicStateFloppyLocation : uint
    {
        /// <summary>
        /// Returned for systems that do not have a diskette 
        /// left ("Both"?) or have a diskette which is not operational.
        /// </summary>
        NotInstalled = 0x00000000,
        ModuleBay = 0x00000001,
        ParallelPort = 0x00000002,
        DockMediaBay = 0x00000003
    }
    /// <summary>
    /// Possible module/media bay statuses.
    /// </summary>
    public enum DynamicStateSystemModuleBay : uint
    {
        Empty = 0,
        Diskette = 1,
        CDROM = 2,
        HardDisk = 3,
        Battery = 4,
        LS120 = 5,
        DVD = 6,
        ZipDrive = 7,
        CDRW = 8,
        CDRWDVD = 9,
        Unknown = 15,
    }
    /// <summary>
    /// Values for the error code property of DCOM_MP_BatteryInformation 
    /// (refer to the DCOM_MP_BatteryInformation GUID class).
    /// </summary>
    public enum ErrorEnum : uint
    {
        NoError = 0,
        InvalidService = 1,
        /// <summary>
        /// Returned when we try a set operation and the battery doesn't support
        /// it. 
        /// </summary>
        ChargingModeNotSupported = 251,
        InvalidInterfaceBuffer = 252,
        NullInterfaceBuffer = 253,
        InvalidBatteryNumber = 254,
        MemoryAllocationError = 255,
        Unknown = 256,
        SmbiosTokenNotFound = 257,
        InterfaceBufferTooSmall = 0xFFFFFFFA,
        InterfaceBufferFormatError = 0xFFFFFFFB,
        InterfaceNotExecuted = 0xFFFFFFFD,
        /// <summary>
        /// The system does not support the requested feature. 
        /// </summary>
        InterfaceFunctionNotSupported = 0xFFFFFFFE,
        /// <summary>
        /// Generic error, need to return more information if possible. 
        /// </summary>
        InterfaceError = 0xFFFFFFFF,
    }
    /// <summary>
    /// Fan failure modes
    /// </summary>
    public enum FanFailureModes : uint
    {
        None = 0x00000000,
        CatastrophicFanFailure = 0x00000001,
        MinimalFanFailure = 0x00000002
    }

    public interface IBatteryInformation
    {
        string Location { get; }
        string Manufacturer { get; }
        string ManufactureDate { get; }
        string SerialNumber { get; }
        string DeviceName { get; }
        string DeviceChemistry { get; }
        int DesignCapacity { get; }
        int DesignVoltage { get; }
        int MaximumErrorInBatteryData { get; }
        int DesignCapacityMultiplier { get; }
        int BatteryNumber { get; }
        string PiecePartId { get; }
        bool IsActive { get; }
    }
    /// <summary>
    /// The configuration modes enumerated here are those that might be 
    /// settable by this utility.
    /// </summary>
    public enum KeyboardIlluminationConfigurationModes : uint
    {
        Automatic = 0x00000000,
        AlwaysOff = 0x00000001,
        AlwaysOn = 0x00000002,
        Unknown = 0xFF,
    }
    /// <summary>
    /// Current mode timeout units.
    /// </summary>
    public enum KeyboardIlluminationCurrentModeUnits : uint
    {
        Seconds = 0x00000000,
        Minutes = 0x00000001,
        Hours = 0x00000002,
        Days = 0x00000003,
    }

    public enum KeyboardIlluminationEnum : byte
    {
        TaskLights = 0,
        KeyboardBacklighting = 1,
        Unsupported = 2
    }
    /// <summary>
    /// Flags of supported keyboard illumination modes.
    /// </summary>
    [Flags]
    public enum KeyboardIlluminationModes : ushort
    {
        AlwaysOff = 0x0001,
        AlwaysOn = 0x0002,
        AutoAls = 0x0004,
        AutoAlsInput = 0x0008,
        AutoInput = 0x0010,
        ActivityBased25Percent = 0x0020,
        ActivityBased50Percent = 0x0040,
        ActivityBased75Percent = 0x0080,
        ActivityBased100Percent = 0x0100,
        Reserved9 = 0x0200,
        Reserved10 = 0x0400,
        Reserved11 = 0x0800,
        Reserved12 = 0x1000,
        Reserved13 = 0x2000,
        Reserved14 = 0x4000,
        Reserved15 = 0x8000,
    }
    /// <summary>
    /// Keyboard illumination subcommands.
    /// </summary>
    public enum KeyboardIlluminationSubcommands : byte
    {
        GetFeatureInformation = 0,
        GetCurrentState = 1,
        SetNewState = 2,
    }
    /// <summary>
    /// Flags of suppored timeout units.
    /// </summary>
    [Flags]
    public enum KeyboardIlluminationTimeoutUnits : uint
    {
        Seconds  = 0x00000001,
        Minutes  = 0x00000002,
        Hours    = 0x00000004,
        Days     = 0x00000008,
    }
    /// <summary>
    /// Flags of supported illumination triggers.
    /// </summary>
    [Flags]
    public enum KeyboardIlluminationTriggers : uint
    {
        AnyKeystroke  = 0x00000001,
        Touchpad      = 0x00000002,
        PointingStick = 0x00000004,
        AnyMouse      = 0x00000008,
    }

    public enum KeyboardIlluminationType : uint
    {
        Reserved    = 0x00000000,
        Tasklight   = 0x00000001,
        Backlight   = 0x00000002,
        FutureUse   = 0x000000FF,
    }
    /// <summary>
    /// Values for the miscellaneous BIOS feature property of 
    /// DCOM specific enum.
    /// </summary>
    public enum MiscellaneousBiosFeatureEnum : ushort
    {
        RemoteBiosUpdateSupported         = 0x0001,
        AcpiWmiSupported                  = 0x0002,
        LomCableDetectSupported           = 0x0004,
        KeyboardIlluminationSupported     = 0x0008,
        KeyboardIlluminationMethod        = 0x0010,
        SystemIsAllTerrainGrade           = 0x0020,
        BssSupported                      = 0x0040,
        BiosSupportsAlternateLockingMechanism = 0x0080,
        BlackTopHardwarePresent           = 0x0100,
        PciEnumerationMethod              = 0x0600,
    }
    /// <summary>
    /// Values for the PCI enumeration method property of SMBIOS Type 219 (0xDB).
    /// </summary>
    public enum PciEnumerationMethodEnum : ushort
    {
        Unknown = 0x0000,
        BreadthFirst = 0x0200,
        DepthFirst = 0x0400,
        Reserved = 0x0600,
    }

    public enum PortableBatteryDeviceChemistryEnum : byte
    {
        Other = 0x01,
        Unknown = 0x02,
        Lead_Acid = 0x03,
        Nickel_Cadmium = 0x04,
        Nickel_metal_hydride = 0x05,
        Lithium_Ion = 0x06,
        Zinc_air = 0x07,
        Lithium_Polymer = 0x08,
    }

    public enum RegistryValueDataType
    {
        None,
        StringValue,
        BoolValue,
        IntValue
    }
    /// <summary>
    /// SMBIOS 2.2/2.3 table header. Accurately predicting structure 
    /// padding is difficult with C# - using a safer, Pack(1) approach.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SMBIOS_TABLE_CALLING_INTERFACE
    {
        public SMBIOS_TABLE_HEADER Header;
        public UInt16 CommandIoAddress;
        public byte CommandIoCode;
        public uint SupportedCommands;
    }
    /// <summary>
    /// SMBIOS 2.2/2.3 table header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SMBIOS_TABLE_CHASSIS_TYPE
    {
        public SMBIOS_TABLE_HEADER Header;
        public byte Manufacturer;
        public byte ChassisType;
        public byte Version;
        public byte SerialNumber;
        public byte AssetTag;
        public byte BootupState;
        public byte PowerSupplyState;
        public byte ThermalState;
        public byte SecurityStatus;
        public UInt32 OemDefined;
        public byte Height;
        public byte NumberOfPowerCords;
    }
    /// <summary>
    /// SMBIOS 2.2/2.3 table header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SMBIOS_TABLE_HEADER
    {
        public byte  Type;
        public byte  Length;
        public UInt16 Handle;
    }
    /// <summary>
    /// SMBIOS 2.2/2.3 table header. Accurately predicting structure 
    /// padding is difficult with C# - using a safer, Pack(1) approach.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SMBIOS_TABLE_MISCELLANEOUS_BIOS_FLAGS
    {
        public SMBIOS_TABLE_HEADER Header;
        public UInt16 Flags0;
        public UInt16 Flags1;
        public UInt16 Flags2;
        public UInt16 Flags3;
    }
    /// <summary>
    /// SMBIOS 2.2 portable battery, type 22.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SMBIOS_TABLE_PORTABLE_BATTERY
    {
        public SMBIOS_TABLE_HEADER Header;
        public byte LocationStringIndex;
        public byte ManufacturerStringIndex;
        // Date may be a date code in some systems
        public byte ManufactureDateStringIndex;
        public byte SerialNumberStringIndex;
        public byte DeviceNameStringIndex;
        // Enumerated type
        public byte DeviceChemistry;
        public UInt16 DesignCapacity;
        public UInt16 DesignVoltage;
        public byte SbdsVersionNumberStringIndex;
        public byte MaximumErrorInBatteryData;
        public UInt16 SbdsSerialNumber;
        public UInt16 SbdsManufactureDate;
        public byte SbdsDeviceChemistryStringIndex;
        public byte DesignCapacityMultiplier;
        public byte OemSpecific1;
        public byte OemSpecific2;
        public UInt16 OemSpecific3;
    }
    /// <summary>
    /// SMBIOS Global Token Table header.
    /// Simple structure. 
    /// Accurately predicting structure padding is difficult with C# - 
    /// using a safer, Pack(1) approach.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SMBIOS_TOKEN
    {
        public UInt16 Id;
        public UInt16 Location;
        public UInt16 Value;
    }
    /// <summary>
    /// Specifies the available SMBIOS table handles.
    /// </summary>
    public enum SmbiosTableHandleEnum : ushort
    {
        PortableBattery = 0x1600,
        MiscellaneousBiosFlags = 0xB100,
        CallingInterface = 0xDA00,
    }
    /// <summary>
    /// Specifies the various SMBIOS table types available from Torritix.
    /// </summary>
    public enum SmbiosTableTypeEnum : byte
    {
        BiosInformation = 0x00,
        SystemInformation = 0x01,
        EnclosureOrChassisType = 0x03,
        OemStrings = 0x0B,
        PortableBattery = 0x16,
        TemperatureProbe = 0x1C,
        InactiveTable = 0x7E,
        MiscellaneousBiosFlags = 0xB1,
        RevisionsAndIds = 0xD0,
        CallingInterface = 0xDA,
        ProbeCustomization = 0xDC,
    }
    /// <summary>
    /// These values are defined in the BIOS. Although the C3 designated firmware 
    /// only supports Balance and Cool, all flags are defined here, just in case.
    /// </summary>
    [Flags]
    public enum ThermalTableModes : uint
    {
        None  = 0x0,
        Balanced  = 0x1,
        Cool  = 0x2,
        Quiet = 0x4,
        Ultra = 0x8,
    }
    /// <summary>
    /// These flags are defined for tagging wireless device presence; 
    /// used for getting radio status.
    /// </summary>
    [Flags]
    public enum WifiDevicesID : uint
    {
        RadioStatus = 0x00,
        WLAN        = 0x01,
        Bluetooth   = 0x02,
        WWAN        = 0x03,
        UWB         = 0x04,
        WiGig       = 0x05,
    }
}
