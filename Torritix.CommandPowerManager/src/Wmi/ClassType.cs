using Torritix.CommandPowerManager.AcpiWmi;

namespace Torritix.CommandPowerManager.Wmi
{
    /// <summary>
    /// Classes of the BIOS calling interface that DAInterface lets through
    /// (the numbers of AcpiWmi.CallingInterfaceClassValueEnum)
    /// </summary>
    public enum ClassType
    {
        PrimaryBios = CallingInterfaceClassValueEnum.DA_CLASS_01,
        ChassisIntrusion = CallingInterfaceClassValueEnum.DA_CLASS_04,
        DeviceControl = CallingInterfaceClassValueEnum.DA_CLASS_08,
        StateCharacteristics = CallingInterfaceClassValueEnum.DA_CLASS_17
    }

    /// <summary>
    /// Selectors of the primary BIOS class
    /// </summary>
    public enum PrimaryBiosSelectorType
    {
        BIOSControl = 0x00
    }

    /// <summary>
    /// Selectors of the chassis intrusion class
    /// </summary>
    public enum ChassisIntrusionSelectorType
    {
        ChassisIntrusionCapabilitiesQuery = 0x0B
    }

    /// <summary>
    /// Selectors of the device control class: one per battery, then the extended get and set calls
    /// </summary>
    public enum DeviceControlSelectorType
    {
        BluetoothContinuedAudioEnablePerOsRequest = 0x01,
        Radio4StateWiredEthernetKBDControl = 0x0F,
        TorritixChiclDataInterfaceControlForFan = 0x12,
        TorritixChiclDataInterface = 0x13
    }

    /// <summary>
    /// Selectors of the state characteristics class
    /// </summary>
    public enum StateCharacteristicsSelectorType
    {
        UnifiedSecurityHubandToken = 0x0B,
        PowerBatteryStatus = 0x12,
        PowerAcStatus = 0x13
    }
}
