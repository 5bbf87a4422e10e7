/*
 * The enumerations and delegates of the provider layer. Their numbers follow the BIOS and policy
 * values they are read from: the charge modes the BIOS charge-mode codes, the thermal modes the
 * thermal table bits, and the alerts the registry names of RegistryPath.Alerts.AlertName.
 */
using System;
using Torritix.CommandPowerManager.Common;

namespace Torritix.CommandPowerManager.Objects
{
    /// <summary>
    /// Features of the product that the programs show or apply
    /// </summary>
    public enum PowerManagerFeatures
    {
        PowerManager,
        BatteryInformation,
        AdvancedCharge,
        PeakShift,
        ThermalManagement,
        BatteryExtender,
        Alerts
    }

    /// <summary>
    /// Charge modes of a battery (the BIOS charge-mode codes)
    /// </summary>
    public enum BatteryChargeMode
    {
        None = 0,
        Standard = 1,
        ExpressCharge = 2,
        PrimarilyAC = 3,
        Adaptive = 4,
        Custom = 5,
        Warranty = 6,
        ChargeAdvance = 7
    }

    /// <summary>
    /// Whether the charge mode of a battery can be changed, and why not
    /// </summary>
    public enum BatteryChargeModeModifyFlag
    {
        NotSupported,
        Modifiable,
        WarrantyBattery,
        RestrictiveByPolicy,
        ChargeAdvanced
    }

    /// <summary>
    /// Maker of a battery
    /// </summary>
    public enum BatteryManufacturerType
    {
        Unknown,
        Torritix,
        NonTorritix
    }

    /// <summary>
    /// Health of a battery, from worst to best after the states without a health reading
    /// </summary>
    public enum BatteryHealthState
    {
        Unknown,
        NotPresent,
        NoOrFaultyBattery,
        Poor,
        Fair,
        Good,
        Excellent
    }

    /// <summary>
    /// Where a battery is connected (the BIOS location codes)
    /// </summary>
    public enum BatteryConnection
    {
        Primary = 0,
        Slice = 1,
        ModularBay = 2,
        Unknown = 0xFF
    }

    /// <summary>
    /// Type of a battery
    /// </summary>
    public enum BatteryType
    {
        Unknown,
        Standard,
        Enhanced,
        ThreeYearWarranty
    }

    /// <summary>
    /// Battery details that the system can report
    /// </summary>
    [Flags]
    public enum BatteryInformationFeatures
    {
        None = 0x00,
        IsTorritix = 0x01,
        SerialNumber = 0x02,
        Manufacturer = 0x04,
        Type = 0x08,
        Connection = 0x10,
        PPID = 0x20
    }

    /// <summary>
    /// State of the peak shift schedule at a moment
    /// </summary>
    public enum PeakShiftState
    {
        Undefined,
        NormalOperation,
        PeakShiftOnBattery,
        PeakShiftOnAC
    }

    /// <summary>
    /// Thermal modes (the thermal table bits); Unknown when no mode is known
    /// </summary>
    [Flags]
    public enum ThermalModes
    {
        Unknown = 0x00,
        Balanced = 0x01,
        Cool = 0x02,
        Quiet = 0x04,
        Ultra = 0x08
    }

    /// <summary>
    /// Active acoustic control
    /// </summary>
    public enum AACModeOptions
    {
        NotAvailable,
        Automatic,
        Manual
    }

    /// <summary>
    /// Result of a Battery Extender operation
    /// </summary>
    public enum BatteryExtenderStatusCode
    {
        Success = 0,
        CancelledByUser,
        UnsupportedOnAC,
        Busy,
        Failure
    }

    /// <summary>
    /// Switching the Battery Extender
    /// </summary>
    public enum BatteryExtenderActionType
    {
        TurnOn,
        TurnOff
    }

    /// <summary>
    /// Alerts, numbered and named as their registry values (RegistryPath.Alerts.AlertName)
    /// </summary>
    public enum AlertType
    {
        UndefinedAlert = -1,
        AdapterUnknown = RegistryPath.Alerts.AlertName.AdapterUnknown,
        BelowMinimumForExpressCharge = RegistryPath.Alerts.AlertName.BelowMinimumForExpressCharge,
        BelowSystemMinimum = RegistryPath.Alerts.AlertName.BelowSystemMinimum,
        UndersizeAdapter = RegistryPath.Alerts.AlertName.UndersizeAdapter,
        PowerAdapterConnectedToNonPowerInput = RegistryPath.Alerts.AlertName.PowerAdapterConnectedToNonPowerInput,
        BatteryCannotPowerDockingStation = RegistryPath.Alerts.AlertName.BatteryCannotPowerDockingStation,
        DockFirmwareUpdateRequiresReboot = RegistryPath.Alerts.AlertName.DockFirmwareUpdateRequiresReboot,
        DockConnectedToNonPowerInput = RegistryPath.Alerts.AlertName.DockConnectedToNonPowerInput,
        MultipleDocksNotSupported = RegistryPath.Alerts.AlertName.MultipleDocksNotSupported,
        UsbCCableCapabilityBelowDockRequirement = RegistryPath.Alerts.AlertName.UsbCCableCapabilityBelowDockRequirement,
        UsbCPortCapabilityBelowDockRequirement = RegistryPath.Alerts.AlertName.UsbCPortCapabilityBelowDockRequirement,
        UsbCPowerAdapterNotSupported = RegistryPath.Alerts.AlertName.UsbCPowerAdapterNotSupported,
        DockPowerCapabilityBelowSystemMinimum = RegistryPath.Alerts.AlertName.DockPowerCapabilityBelowSystemMinimum,
        UsbCCableIncompatibleWithPort = RegistryPath.Alerts.AlertName.UsbCCableIncompatibleWithPort,
        UsbCPortPartialFuncitonalitySinglePortOnly = RegistryPath.Alerts.AlertName.UsbCPortPartialFuncitonalitySinglePortOnly,
        UsbCPortPartialFuncitonalityAlternatePortAvailable = RegistryPath.Alerts.AlertName.UsbCPortPartialFuncitonalityAlternatePortAvailable,
        UsbCPortDockConnectedToDisplayPort = RegistryPath.Alerts.AlertName.UsbCPortDockConnectedToDisplayPort,
        UsbCPortSinglePortVideoDataOnly = RegistryPath.Alerts.AlertName.UsbCPortSinglePortVideoDataOnly,
        UsbCDualCCableIsNotSupported = RegistryPath.Alerts.AlertName.UsbCDualCCableIsNotSupported,
        UsbCDualCCableIsOnlySupported = RegistryPath.Alerts.AlertName.UsbCDualCCableIsOnlySupported,
        UsbCDualCDockIsNotCompatible = RegistryPath.Alerts.AlertName.UsbCDualCDockIsNotCompatible,
        BatteryUnknown = RegistryPath.Alerts.AlertName.BatteryUnknown,
        CommunicationIssue = RegistryPath.Alerts.AlertName.CommunicationIssue,
        HealthError_PermFail = RegistryPath.Alerts.AlertName.HealthError_PermFail,
        HealthFair_Caution2 = RegistryPath.Alerts.AlertName.HealthFair_Caution2,
        HealthGood_Caution1 = RegistryPath.Alerts.AlertName.HealthGood_Caution1,
        HealthPoor_Replace = RegistryPath.Alerts.AlertName.HealthPoor_Replace,
        ReserveBatteryInsufficiantPower = RegistryPath.Alerts.AlertName.ReserveBatteryInsufficiantPower,
        UnsupportedBatterySlice = RegistryPath.Alerts.AlertName.UnsupportedBatterySlice,
        MinimalCpuFanFailure = RegistryPath.Alerts.AlertName.MinimalCpuFanFailure,
        MinimalGpuFanFailure = RegistryPath.Alerts.AlertName.MinimalGpuFanFailure,
        CatastrophicFanFailure = RegistryPath.Alerts.AlertName.CatastrophicFanFailure,
        UsbDeviceNotRecognized = RegistryPath.Alerts.AlertName.UsbDeviceNotRecognized,
        UsbPortIncompatibility = RegistryPath.Alerts.AlertName.UsbPortIncompatibility,
        DisplayPortIncompatibility = RegistryPath.Alerts.AlertName.DisplayPortIncompatibility,
        PowerPortIncompatibility = RegistryPath.Alerts.AlertName.PowerPortIncompatibility,
        DockPortDeviceIncompatibility = RegistryPath.Alerts.AlertName.DockPortDeviceIncompatibility,
        PortPowerCapabilityBelowDeviceRequirement = RegistryPath.Alerts.AlertName.PortPowerCapabilityBelowDeviceRequirement,
        DockAttachmentDisabledSystemPort = RegistryPath.Alerts.AlertName.DockAttachmentDisabledSystemPort,
        WirelessChargingThermalIssue = RegistryPath.Alerts.AlertName.WirelessChargingThermalIssue,
        WirelessChargingCoilOffset = RegistryPath.Alerts.AlertName.WirelessChargingCoilOffset
    }

    /// <summary>
    /// A battery was added to the system
    /// </summary>
    public delegate void BatteryAddedEventHandler();

    /// <summary>
    /// A battery was removed from the system
    /// </summary>
    public delegate void BatteryRemovedEventHandler();

    /// <summary>
    /// The active power scheme or one of its settings changed
    /// </summary>
    public delegate void PowerSettingChangedEventHandler();
}
