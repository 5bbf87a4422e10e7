namespace Torritix.CommandPowerManager.AcpiWmi
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Torritix Wifi device information definitions
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1649:FileNameMustMatchTypeName", Justification = "Required in order to persist device info data to non-volatile memory properly")]
    [System.Flags]
    public enum WifiDevicesInfo : uint
    {
        /// <summary>
        /// No devices
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Hardware switch supported
        /// </summary>
        HardWareSwitchSupported = 0x1,

        /// <summary>
        /// Wifi locator supported
        /// </summary>
        WifiLocatorSupported = 0x2,

        /// <summary>
        /// W-Lan supported
        /// </summary>
        WLANSupported = 0x4,

        /// <summary>
        /// Bluetooth supported
        /// </summary>
        BluetoothSupported = 0x8,

        /// <summary>
        /// Mobile broadband supported
        /// </summary>
        WWANSupported = 0x10,

        /// <summary>
        /// Wireless keyboard supported
        /// </summary>
        WirelessKBDSupported = 0x20,

        /// <summary>
        /// UWB supported
        /// </summary>
        UWBSupported = 0x40,

        /// <summary>
        /// WiGig supported
        /// </summary>
        WiGigSupported = 0x80,

        /// <summary>
        /// W-Lan installed
        /// </summary>
        WLANInstalled = 0x100,

        /// <summary>
        /// Bluetooth installed
        /// </summary>
        BluetoothInstalled = 0x200,

        /// <summary>
        /// Wireless wide area network installed
        /// </summary>
        WWANInstalled = 0x400,

        /// <summary>
        /// UWB installed
        /// </summary>
        UWBInstalled = 0x800,

        /// <summary>
        /// WiGig installed
        /// </summary>
        WiGigInstalled = 0x1000,

        /// <summary>
        /// Reserved point 1
        /// </summary>
        Reserved1 = 0x2000,

        /// <summary>
        /// Reserved point 2
        /// </summary>
        Reserved2 = 0x4000,

        /// <summary>
        /// Reserved point 3
        /// </summary>
        Reserved3 = 0x8000,

        /// <summary>
        /// Hardware switch is on
        /// </summary>
        HardwareSwitchIsOn = 0x10000,

        /// <summary>
        /// W-Lan disabled
        /// </summary>
        WLANDisabled = 0x20000,

        /// <summary>
        /// Bluetooth disabled
        /// </summary>
        BluetoothDisabled = 0x40000,

        /// <summary>
        /// Wireless wide area network disabled
        /// </summary>
        WWANDisabled = 0x80000,

        /// <summary>
        /// UWB disabled
        /// </summary>
        UwbDisabled = 0x100000,

        /// <summary>
        /// WiGig disabled
        /// </summary>
        WiGigDisabled = 0x200000
    }
}
