/*
 * Binds six toggle-style battery extender settings to the generic setting view model, one class
 * per setting object passed to its constructor. Each class forwards support, selection and default
 * selection to that object and returns a fixed constant as both the current and the default user
 * value, so only the selection can change. Each constructor looks up its label in the application
 * resources and loads selection and user value, but leaves IsSupported false until LoadValues is
 * called. Saving hands the selection together with the constant to the setting object and returns
 * its status code.
 */
using Torritix.CommandPowerManager.Objects;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// Battery extender setting view model for the CPU power setting. 
    /// </summary>
    public class ReduceCpuPowerViewModel : BatteryExtenderSettingViewModelGeneric<int>
    {
        /// <summary>
        /// Integer passed to the CPU power setting on every save; being both the loaded and the
        /// default user value, it is unaffected by restoring defaults or cancelling.
        /// </summary>
        private const int REDUCE_CPU_POWER_FIXED_USER_VALUE = 4;
        private ReduceCPUPowerSetting _reduceCpuPowerSetting;

        public ReduceCpuPowerViewModel(ReduceCPUPowerSetting reduceCpuPowerSetting)
        {
            _reduceCpuPowerSetting = reduceCpuPowerSetting;

            // FindResource searches the running WPF application's resources and throws when the
            // key is missing; the as cast yields null if the resource is not a string.
            SettingLabel = System.Windows.Application.Current.FindResource("localReduceCpuPowerLabel") as string;

            // Loads and snapshots selection and user value so CancelChanges has a baseline before
            // LoadValues; IsSupported is not read here.
            LoadIsSelectedValue();
            LoadUserValue();
        }

        #region Strategy implementation methods

        /// <summary>
        /// Read by LoadValues; a false result makes the base skip loading, defaults, saving and
        /// cancelling.
        /// </summary>
        protected override bool GetIsSupportedValueFromProvider()
        {
            return _reduceCpuPowerSetting.IsSupported;
        }

        protected override bool GetIsSelectedValueFromProvider()
        {
            return _reduceCpuPowerSetting.IsSelected;
        }

        protected override bool GetDefaultIsSelectedValueFromProvider()
        {
            return _reduceCpuPowerSetting.DefaultIsSelectedValue;
        }

        /// <summary>
        /// Ignores the setting object, so UserValue is 4 after every load.
        /// </summary>
        protected override int GetUserValueFromProvider()
        {
            return REDUCE_CPU_POWER_FIXED_USER_VALUE;
        }

        protected override int GetDefaultUserValueFromProvider()
        {
            return REDUCE_CPU_POWER_FIXED_USER_VALUE;
        }

        /// <summary>
        /// Passes the live selection and the constant user value; the status code goes straight
        /// back to the caller of SaveValues.
        /// </summary>
        protected override BatteryExtenderStatusCode SaveSettingValuesToProvider()
        {
            return _reduceCpuPowerSetting.SetBatteryExtenderSetting(IsSelected, UserValue);
        }
        #endregion
    }

    /// <summary>
    /// Battery extender setting view model for the mute sound setting. 
    /// </summary>
    public class MuteSoundViewModel : BatteryExtenderSettingViewModelGeneric<bool>
    {
        /// <summary>
        /// Fixed user value true is sent on every save, so IsSelected alone decides what is stored.
        /// </summary>
        private const bool MUTE_SOUND_FIXED_USER_VALUE = true;
        private MuteSoundSetting _muteSoundSetting;

        /// <summary>
        /// Application.Current is dereferenced here, so, as in every constructor in this file, a
        /// WPF Application must already exist.
        /// </summary>
        public MuteSoundViewModel(MuteSoundSetting muteSoundSetting)
        {
            _muteSoundSetting = muteSoundSetting;

            SettingLabel = System.Windows.Application.Current.FindResource("localMuteSoundLabel") as string;

            LoadIsSelectedValue();
            LoadUserValue();
        }

        #region Strategy implementation methods

        protected override bool GetIsSupportedValueFromProvider()
        {
            return _muteSoundSetting.IsSupported;
        }

        protected override bool GetIsSelectedValueFromProvider()
        {
            return _muteSoundSetting.IsSelected;
        }

        /// <summary>
        /// LoadDefaultValues takes the default selection from the setting object; the default user
        /// value is the same constant as the loaded one.
        /// </summary>
        protected override bool GetDefaultIsSelectedValueFromProvider()
        {
            return _muteSoundSetting.DefaultIsSelectedValue;
        }

        protected override bool GetUserValueFromProvider()
        {
            return MUTE_SOUND_FIXED_USER_VALUE;
        }

        protected override bool GetDefaultUserValueFromProvider()
        {
            return MUTE_SOUND_FIXED_USER_VALUE;
        }

        protected override BatteryExtenderStatusCode SaveSettingValuesToProvider()
        {
            // IsSelected is read here after SaveValues has already snapshotted it.
            return _muteSoundSetting.SetBatteryExtenderSetting(IsSelected, UserValue);
        }

        #endregion
    }

    /// <summary>
    /// Battery extender setting view model for the bluetooth setting. 
    /// </summary>
    public class DisableBluetoothViewModel : BatteryExtenderSettingViewModelGeneric<bool>
    {
        /// <summary>
        /// As with the other toggles, true is both the loaded and the default user value.
        /// </summary>
        private const bool DISABLE_BLUETOOTH_FIXED_USER_VALUE = true;
        private DisableBluetoothSetting _disableBluetoothSetting;

        public DisableBluetoothViewModel(DisableBluetoothSetting disableBluetoothSetting)
        {
            _disableBluetoothSetting = disableBluetoothSetting;

            SettingLabel = System.Windows.Application.Current.FindResource("localDisableBluetoothLabel") as string;

            // Selection comes from the Bluetooth setting object; the user value load just yields
            // the constant.
            LoadIsSelectedValue();
            LoadUserValue();
        }

        #region Strategy implementation methods

        protected override bool GetIsSupportedValueFromProvider()
        {
            return _disableBluetoothSetting.IsSupported;
        }

        protected override bool GetIsSelectedValueFromProvider()
        {
            return _disableBluetoothSetting.IsSelected;
        }

        protected override bool GetDefaultIsSelectedValueFromProvider()
        {
            return _disableBluetoothSetting.DefaultIsSelectedValue;
        }

        protected override bool GetUserValueFromProvider()
        {
            return DISABLE_BLUETOOTH_FIXED_USER_VALUE;
        }

        protected override bool GetDefaultUserValueFromProvider()
        {
            return DISABLE_BLUETOOTH_FIXED_USER_VALUE;
        }

        protected override BatteryExtenderStatusCode SaveSettingValuesToProvider()
        {
            // The status code from the setting object is returned unchanged.
            return _disableBluetoothSetting.SetBatteryExtenderSetting(IsSelected, UserValue);
        }

        #endregion
    }

    /// <summary>
    /// Battery extender setting view model for the wifi setting. 
    /// </summary>
    public class DisableWlanViewModel : BatteryExtenderSettingViewModelGeneric<bool>
    {
        /// <summary>
        /// Fixed true user value; only the selection differs between saves.
        /// </summary>
        private const bool DISABLE_WLAN_FIXED_USER_VALUE = true;
        private DisableWLANSetting _disableWlanSetting;

        public DisableWlanViewModel(DisableWLANSetting disableWlanSetting)
        {
            _disableWlanSetting = disableWlanSetting;

            SettingLabel = System.Windows.Application.Current.FindResource("localDisableWlanLabel") as string;

            // Runs before LoadValues, so IsSupported is still false at this point.
            LoadIsSelectedValue();
            LoadUserValue();
        }

        #region Strategy implementation methods

        protected override bool GetIsSupportedValueFromProvider()
        {
            return _disableWlanSetting.IsSupported;
        }

        protected override bool GetIsSelectedValueFromProvider()
        {
            return _disableWlanSetting.IsSelected;
        }

        protected override bool GetDefaultIsSelectedValueFromProvider()
        {
            // Used only through LoadDefaultValues, which does nothing while IsSupported is false.
            return _disableWlanSetting.DefaultIsSelectedValue;
        }

        protected override bool GetUserValueFromProvider()
        {
            return DISABLE_WLAN_FIXED_USER_VALUE;
        }

        protected override bool GetDefaultUserValueFromProvider()
        {
            return DISABLE_WLAN_FIXED_USER_VALUE;
        }

        protected override BatteryExtenderStatusCode SaveSettingValuesToProvider()
        {
            // Sends IsSelected with the constant true to the WLAN setting object.
            return _disableWlanSetting.SetBatteryExtenderSetting(IsSelected, UserValue);
        }

        #endregion
    }

    /// <summary>
    /// Battery extender setting view model for the WWAN setting. 
    /// </summary>
    public class DisableWwanViewModel : BatteryExtenderSettingViewModelGeneric<bool>
    {
        /// <summary>
        /// Fixed true user value, returned for both current and default loads.
        /// </summary>
        private const bool DISABLE_WWAN_FIXED_USER_VALUE = true;
        private DisableWWANSetting _disableWwanSetting;

        public DisableWwanViewModel(DisableWWANSetting disableWwanSetting)
        {
            _disableWwanSetting = disableWwanSetting;

            SettingLabel = System.Windows.Application.Current.FindResource("localDisableWwanLabel") as string;

            // Snapshots the loaded selection so CancelChanges can restore it.
            LoadIsSelectedValue();
            LoadUserValue();
        }

        #region Strategy implementation methods

        protected override bool GetIsSupportedValueFromProvider()
        {
            return _disableWwanSetting.IsSupported;
        }

        protected override bool GetIsSelectedValueFromProvider()
        {
            return _disableWwanSetting.IsSelected;
        }

        protected override bool GetDefaultIsSelectedValueFromProvider()
        {
            // Default selection comes from the WWAN setting object.
            return _disableWwanSetting.DefaultIsSelectedValue;
        }

        protected override bool GetUserValueFromProvider()
        {
            return DISABLE_WWAN_FIXED_USER_VALUE;
        }

        protected override bool GetDefaultUserValueFromProvider()
        {
            return DISABLE_WWAN_FIXED_USER_VALUE;
        }

        protected override BatteryExtenderStatusCode SaveSettingValuesToProvider()
        {
            // Saves the selection and the constant through the WWAN setting object.
            return _disableWwanSetting.SetBatteryExtenderSetting(IsSelected, UserValue);
        }

        #endregion
    }

    /// <summary>
    /// Battery extender setting view model for the Wigig setting. 
    /// </summary>
    public class DisableWiGigViewModel : BatteryExtenderSettingViewModelGeneric<bool>
    {
        /// <summary>
        /// Fixed true user value, returned for both current and default loads.
        /// </summary>
        private const bool DISABLE_WIGIG_FIXED_USER_VALUE = true;
        private DisableWiGigSetting _disableWiGigSetting;

        public DisableWiGigViewModel(DisableWiGigSetting disableWiGigSetting)
        {
            _disableWiGigSetting = disableWiGigSetting;

            SettingLabel = System.Windows.Application.Current.FindResource("localDisableWiGigLabel") as string;

            LoadIsSelectedValue();
            // Loads selection from the WiGig setting object; the user value is the constant.
            LoadUserValue();
        }

        #region Strategy implementation methods

        protected override bool GetIsSupportedValueFromProvider()
        {
            return _disableWiGigSetting.IsSupported;
        }

        protected override bool GetIsSelectedValueFromProvider()
        {
            return _disableWiGigSetting.IsSelected;
        }

        protected override bool GetDefaultIsSelectedValueFromProvider()
        {
            // Default selection comes from the WiGig setting object.
            return _disableWiGigSetting.DefaultIsSelectedValue;
        }

        protected override bool GetUserValueFromProvider()
        {
            return DISABLE_WIGIG_FIXED_USER_VALUE;
        }

        protected override bool GetDefaultUserValueFromProvider()
        {
            return DISABLE_WIGIG_FIXED_USER_VALUE;
        }

        protected override BatteryExtenderStatusCode SaveSettingValuesToProvider()
        {
            // Saves the selection and the constant through the WiGig setting object and returns
            // its status code.
            return _disableWiGigSetting.SetBatteryExtenderSetting(IsSelected, UserValue);
        }

        #endregion
    }
}
