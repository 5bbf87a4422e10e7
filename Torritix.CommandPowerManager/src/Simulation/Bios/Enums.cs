namespace Torritix.CommandPowerManager.Simulation.Bios
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Specifies the AC line status
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum ACLineStatus : int
    {
        /// <summary>
        /// AC power is off-line
        /// </summary>
        Offline = 0,

        /// <summary>
        /// AC power is on-line
        /// </summary>
        Online = 1,

        /// <summary>
        /// AC power is on backup power
        /// </summary>
        OnBackupPower = 2,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 3,
    }

    /// <summary>
    /// Raised when a battery is added
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public delegate void BatteryAddedEventHandler();

    /// <summary>
    /// Battery Mode Type.
    /// From SMBIOS Specification 2.7
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum BatteryChargeMode : int
    {
        /// <summary>
        /// Reserved
        /// </summary>
        Reserved = 0,

        /// <summary>
        /// Standard charge mode
        /// </summary>
        StandardCharge = 1,

        /// <summary>
        /// Express charge mode
        /// </summary>
        ExpressCharge = 2,

        /// <summary>
        /// Predominately AC use mode
        /// </summary>
        PredominatelyACUse = 3,

        /// <summary>
        /// Auto battery mode
        /// </summary>
        AutoMode = 4,

        /// <summary>
        /// Custom mode
        /// </summary>
        CustomMode = 5,

        /// <summary>
        /// Battery+ mode
        /// </summary>
        LongLifeWarranty = 6,

        /// <summary>
        /// Advanced charging mode
        /// </summary>
        AdvancedChargingMode = 7,

        /// <summary>
        /// Unknown charge mode
        /// </summary>
        ChargeModeUnknown = 8
    }

    /// <summary>
    /// Indicates whether the battery Charge mode can be modified.
    /// From SMBIOS Specification 2.7
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum BatteryChargeModeModifyFlag : int
    {
        /// <summary>
        /// Can't modify, not supported
        /// </summary>
        CantModifyNotSupported = 0,

        /// <summary>
        /// Can modify
        /// </summary>
        CanModify = 1,

        /// <summary>
        /// Can't modify, warranty battery installed
        /// </summary>
        CantModifyWarrantyBattery = 2,

        /// <summary>
        /// Can't modify, policy setting
        /// </summary>
        CantModifyPolicySetting = 3,
    }

    /// <summary>
    /// System battery charging capability; 7 bits are available 
    /// From SMBIOS Specification 2.7
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum BatteryChargingCapability : int
    {
        /// <summary>
        /// Support standard charging
        /// </summary>
        StandardCharging = 1,

        /// <summary>
        /// Support express charging
        /// </summary>
        ExpressCharging = 2,

        /// <summary>
        /// Support predominately AC charging
        /// </summary>
        PredominatelyACCharging = 4,

        /// <summary>
        /// Support auto charging
        /// </summary>
        AutoCharging = 8,

        /// <summary>
        /// Support custom charging
        /// </summary>
        CustomCharging = 16,

        /// <summary>
        /// Support permanent long life
        /// </summary>
        PermanentLongLife = 32,

        /// <summary>
        /// Support advanced charging
        /// </summary>
        AdvancedCharging = 64,
    }

    /// <summary>
    /// Indicates which bay the battery is in
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum BatteryConnection : int
    {
        /// <summary>
        /// Primary battery
        /// </summary>
        Primary = 0,

        /// <summary>
        /// Slice battery
        /// </summary>
        Slice = 1,

        /// <summary>
        /// Modular battery
        /// </summary>
        ModularBay = 2,

        /// <summary>
        /// Reserved battery
        /// </summary>
        Reserved = 3,

        /// <summary>
        /// Unknown connection
        /// </summary>
        ConnectionUnknown = 4
    }

    /// <summary>
    /// Battery Condition
    /// From SMBIOS specification 2.7
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum BatteryFlagCode : int
    { 
        /// <summary>
        /// High battery
        /// </summary>
        High = 0x1,

        /// <summary>
        /// Low battery
        /// </summary>
        Low = 0x2,

        /// <summary>
        /// Critical battery
        /// </summary>
        Critical = 0x4,

        /// <summary>
        /// Charging battery
        /// </summary>
        Charging = 0x8,

        /// <summary>
        /// No battery installed
        /// </summary>
        NoBatteryInstalled = 0x80
    }

    /// <summary>
    /// Battery Health state
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum BatteryHealthState : int
    {
        /// <summary>
        /// Replacementneeded
        /// </summary>
        Replacementneeded = 0,

        /// <summary>
        /// Caution2
        /// </summary>
        Caution2 = 1,

        /// <summary>
        /// Caution1
        /// </summary>
        Caution1 = 2,

        /// <summary>
        /// Normal
        /// </summary>
        Normal = 3,

        /// <summary>
        /// State unknown
        /// </summary>
        StateUnknown = 4,

        /// <summary>
        /// Not set
        /// </summary>
        NotSet = 5,
    }

    /// <summary>
    /// Battery Health Status
    /// From SMBIOS Specification 2.7
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum BatteryHealthStatus : int
    {
        /// <summary>
        /// High battery
        /// </summary>
        High = 0,

        /// <summary>
        /// Low battery
        /// </summary>
        Low = 1,

        /// <summary>
        /// Critical battery
        /// </summary>
        Critical = 2,

        /// <summary>
        /// Charging battery
        /// </summary>
        Charging = 3,

        /// <summary>
        /// Unknown battery
        /// </summary>
        Unknown = 4
    }

    /// <summary>
    /// BatteryInformationFeatures, might be expressed as bit flags
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    [Flags]
    public enum BatteryInformationFeatures
    {
        /// <summary>
        /// BatteryInfoSupportUnknown
        /// </summary>
        BatteryInfoSupportUnknown = 0x00000000,

        /// <summary>
        /// Is a Torritix battery
        /// </summary>
        BatteryInfoIsTorritix = 0x00000001,

        /// <summary>
        /// Supports serial numbers
        /// </summary>
        BatteryInfoSerialNumber = 0x00000002,

        /// <summary>
        /// Supports manufacturer Name
        /// </summary>
        BatteryInfoManufacturer = 0x00000004,

        /// <summary>
        /// Supports device type
        /// </summary>
        BatteryInfoType = 0x00000008,

        /// <summary>
        /// Determines battery bay location
        /// </summary>
        BatteryInfoConnection = 0x00000010,

        /// <summary>
        /// Part Number
        /// </summary>
        BatteryInfoPPID = 0x00000020
    }

    /// <summary>
    /// Raised when a battery is removed
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public delegate void BatteryRemovedEventHandler();

    /// <summary>
    /// Battery Time Units specification from SMBIOS 2.6 standard.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum BatteryTimeUnitsCode : int
    {
        /// <summary>
        /// Seconds specification
        /// </summary>
        Seconds = 0,

        /// <summary>
        /// Minutes specification
        /// </summary>
        Minutes = 1,
    }

    /// <summary>
    /// Supported Battery Type list
    /// From SMBIOS Specification 2.7
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum BatteryType : int
    {
        /// <summary>
        /// Unknown battery
        /// </summary>
        UnknownTypeBattery = 0,

        /// <summary>
        /// Standard battery
        /// </summary>
        StandardTypeBattery = 1,

        /// <summary>
        /// Enhanced battery
        /// </summary>
        EnhancedTypeBattery = 2,

        /// <summary>
        /// 3 year warranty battery
        /// </summary>
        Warranty3yrTypeBattery = 3,

        /// <summary>
        /// 5 year warranty battery
        /// </summary>
        Warranty5yrTypeBattery = 4
    }

    /// <summary>
    /// Fan failure capability
    /// Defined in FanFailureModes List
    /// </summary>
    [Flags]
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "Matches SMBIOS specification")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum FanFailureModes : int
    {
        /// <summary>
        /// No support for fail safe mode.
        /// </summary>
        None = 0,

        /// <summary>
        /// Platform goes to emergency shutdown mode in case of fan failure
        /// </summary>
        Catastrophic = 0x1,

        /// <summary>
        /// Platform goes to minimal throttling mode in case of fan failure
        /// </summary>
        Minimal = 0x2,
    }

    /// <summary>
    /// Minutes associated with an event
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum Minutes : int
    {
        /// <summary>
        /// 0 minutes associated with an event
        /// </summary>
        Zero = 0,

        /// <summary>
        /// 15 minutes associated with an event
        /// </summary>
        Fifteen = 15,

        /// <summary>
        /// 30 minutes associated with an event
        /// </summary>
        Thirty = 30,

        /// <summary>
        /// 45 minutes associated with an event
        /// </summary>
        FourtyFive = 45,
    }

    /// <summary>
    /// Indicates a permanent battery failure
    /// From SMBIOS Specification 2.7
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum PermanentFailureCode : int
    {
        /// <summary>
        /// No failure detected
        /// </summary>
        NoFailure = 0,

        /// <summary>
        /// Cell fuse blown
        /// </summary>
        FuseBlown = 1,

        /// <summary>
        /// Cell level imbalance
        /// </summary>
        CellImbalance = 2,

        /// <summary>
        /// Over voltage
        /// </summary>
        OverVoltage = 3,

        /// <summary>
        /// Battery FET failure
        /// </summary>
        FETInoperative = 4,

        /// <summary>
        /// Bus communication error
        /// </summary>
        CommunicationError = 5,

        /// <summary>
        /// Non-Torritix approved battery failure
        /// </summary>
        NonTorritixApprovedBattery = 6
    }

    /// <summary>
    /// Power COM Error codes
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly", Justification = "Needed for Smb enum")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum PowerErrorCodes : uint
    {
        /// <summary>
        /// Error creating COM object
        /// </summary>
        ComCreateFailure = 0xA00FF001,

        /// <summary>
        /// The service is not available
        /// </summary>
        OperationNotAvailable = 0xA00FF002,

        /// <summary>
        /// Initialization failed.
        /// </summary>
        InitializeFailure = 0xA00FF003,

        /// <summary>
        /// Operation failed due to a unexpected error or failure
        /// </summary>
        OperationHadProblem = 0xA00FF004,

        /// <summary>
        /// The service is not responding or not available.
        /// </summary>
        ServiceNotReady = 0xA00FF005,

        /// <summary>
        /// Required privileges are not given to execute this operation
        /// </summary>
        InsufficientPrivileges = 0xA00FF006
    }

    /// <summary>
    /// Thermal mode list.  
    /// From SMBIOS sepcification 2.11.
    /// </summary>
    [Flags]
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "Matches SMBIOS specification")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Needed to merge like definitions into one file")]
    public enum ThermalMode : int
    {
        /// <summary>
        /// Disabled
        /// </summary>
        None = 0,

        /// <summary>
        /// optimized thermal mode
        /// </summary>
        Optimized = 0x1,

        /// <summary>
        /// Cool thermal mode
        /// </summary>
        Cool = 0x2,

        /// <summary>
        /// Quiet thermal mode
        /// </summary>
        Quiet = 0x4,

        /// <summary>
        /// Performance thermal mode
        /// </summary>
        Performance = 0x8,
   }

    /// <summary>
    /// From (SMBIOS spec 2.6.9?): 'SMBIOS Table Calling Interface'
    /// There is one of these in the RSMB table
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct SmbiosTableCallingInterface
    {
        #pragma warning disable 1591
        public byte Type;
        public byte Length;
        public short Handle;
        public short CommandIoAddress;
        public byte CommandIoCode;
        public uint SupportedCommands;
        #pragma warning restore 1591
    }

    /// <summary>
    /// From (SMBIOS spec 2.6.9): 'SMBIOS Table Header'.
    /// Some SMBIOS structures contain tables starting with a general structure header
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct SmbiosTableHeader
    {
        #pragma warning disable 1591
        public byte Type;
        public byte Length;
        public ushort Handle;
        #pragma warning restore 1591
    }

    /// <summary>
    /// Torritix defined SMBIOS Table Types (Ranges 126 and 177)
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Torritix API name for enum")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:File name must match first type name", Justification = "Needed to merge like definitions into one file")]
    public enum SmbiosTableTypeEnum : int
    {
        /// <summary>
        /// Portable Battery is 22
        /// </summary>
        PortableBattery = 22,
        
        /// <summary>
        /// Inactive is 126
        /// </summary>
        InactiveTable = 126,

        /// <summary>
        /// Misc Bios Flags is 177
        /// </summary>
        MiscellaneousBiosFlags = 177,
    }
}
