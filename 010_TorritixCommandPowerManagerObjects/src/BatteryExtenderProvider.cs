using System;

namespace Torritix.CommandPowerManager.Objects
{
    public class BatteryExtenderProvider
    {
        internal static bool IsSupported() { throw new NotImplementedException(); }
        public BatteryExtenderProvider() { }
        public event EventHandler OnPowerStatusChanged;
        public bool IsActive { get { throw new NotImplementedException(); } }
        public bool IsPowerAdapterConnected { get { throw new NotImplementedException(); } }
        public bool AllowBEonAC { get { throw new NotImplementedException(); } }
        public BatteryExtenderStatusCode TurnOnOrOffBatteryExtenderMode(BatteryExtenderActionType action, bool interactive = false, bool applySettings = false) { throw new NotImplementedException(); }
        public bool AcquireWorkingFlag() { throw new NotImplementedException(); }
        public void FreeIsWorkingFlag() { throw new NotImplementedException(); }
        public BatteryExtenderStatusCode AquireBatteryExtenderMutex(int timeout) { throw new NotImplementedException(); }
        public void ReleaseBatteryExtenderMutex() { throw new NotImplementedException(); }
        public void StartPowerStatusWatch(bool b) { throw new NotImplementedException(); }
        public void StopPowerStatusWatch() { throw new NotImplementedException(); }
        public ScreenBrightnessSetting ScreenBrightnessSetting { get { throw new NotImplementedException(); } }
        public KeyboardIlluminationSetting KeyboardIlluminationSetting { get { throw new NotImplementedException(); } }
        public ReduceCPUPowerSetting ReduceCpuPowerSetting { get { throw new NotImplementedException(); } }
        public MuteSoundSetting MuteSoundSetting { get { throw new NotImplementedException(); } }
        public DisableBluetoothSetting DisableBluetoothSetting { get { throw new NotImplementedException(); } }
        public DisableWLANSetting DisableWlanSetting { get { throw new NotImplementedException(); } }
        public DisableWWANSetting DisableWwanSetting { get { throw new NotImplementedException(); } }
        public DisableWiGigSetting DisableWiGigSetting { get { throw new NotImplementedException(); } }
    }

    public abstract class BatteryExtenderSetting<T>
    {
        public bool IsSupported { get { throw new NotImplementedException(); } }
        public bool IsSelected { get { throw new NotImplementedException(); } }
        public bool DefaultIsSelectedValue { get { throw new NotImplementedException(); } }
        public BatteryExtenderStatusCode SetBatteryExtenderSetting(bool isSelected, T userValue) { throw new NotImplementedException(); }
    }

    public class BatteryExtenderSliderData
    {
        public int Minimum { get { throw new NotImplementedException(); } }
        public int Maximum { get { throw new NotImplementedException(); } }
        public int TickFrequency { get { throw new NotImplementedException(); } }
    }

    public abstract class BatteryExtenderSliderSetting : BatteryExtenderSetting<int>
    {
        public int UserValue { get { throw new NotImplementedException(); } }
        public int DefaultUserValue { get { throw new NotImplementedException(); } }
        public BatteryExtenderSliderData SliderData { get { throw new NotImplementedException(); } }
        public void EnterPreviewMode(bool isBeActive) { throw new NotImplementedException(); }
        public void ExitPreviewMode(bool userCancelledChanges) { throw new NotImplementedException(); }
        public bool GetSystemValue(ref int percent) { throw new NotImplementedException(); }
        public void SetSystemValue(int percent) { throw new NotImplementedException(); }
        public void SetCachedSystemValue(int percent) { throw new NotImplementedException(); }
    }

    public class ScreenBrightnessSetting : BatteryExtenderSliderSetting { }
    public class KeyboardIlluminationSetting : BatteryExtenderSliderSetting { }
    public class ReduceCPUPowerSetting : BatteryExtenderSetting<int> { }
    public class MuteSoundSetting : BatteryExtenderSetting<bool> { }
    public class DisableBluetoothSetting : BatteryExtenderSetting<bool> { }
    public class DisableWLANSetting : BatteryExtenderSetting<bool> { }
    public class DisableWWANSetting : BatteryExtenderSetting<bool> { }
    public class DisableWiGigSetting : BatteryExtenderSetting<bool> { }
}
