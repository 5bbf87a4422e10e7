using System;
using System.Collections.Generic;

namespace Torritix.CommandPowerManager.Objects
{
    public class BatteryAdvancedChargeProvider
    {
        public const int AdvancedChargeTimeInterval = 15;
    }

    public class AdvancedChargeProvider
    {
        internal static bool IsSupported() { throw new NotImplementedException(); }
        public AdvancedChargeSetting Monday { get { throw new NotImplementedException(); } }
        public AdvancedChargeSetting Tuesday { get { throw new NotImplementedException(); } }
        public AdvancedChargeSetting Wednesday { get { throw new NotImplementedException(); } }
        public AdvancedChargeSetting Thursday { get { throw new NotImplementedException(); } }
        public AdvancedChargeSetting Friday { get { throw new NotImplementedException(); } }
        public AdvancedChargeSetting Saturday { get { throw new NotImplementedException(); } }
        public AdvancedChargeSetting Sunday { get { throw new NotImplementedException(); } }
        public bool IsActive { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool IsReadOnly { get { throw new NotImplementedException(); } }
        public bool IsDOWSettingsPolicySet { get { throw new NotImplementedException(); } }
        public void ChangeSettings(List<AdvancedChargeSetting> settings) { throw new NotImplementedException(); }
        public AdvancedChargeSetting GetPolicySetting(DayOfWeek day) { throw new NotImplementedException(); }
        public int GetACFeatureEnablementPolicyValue() { throw new NotImplementedException(); }
    }

    public class AdvancedChargeSetting
    {
        public DayOfWeek Day { get { throw new NotImplementedException(); } }
        public bool IsEnabled { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public DateTime StartOfDayTime { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public DateTime EndOfDayTime { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }

    public class PeakShiftProvider
    {
        internal static bool IsSupported() { throw new NotImplementedException(); }
        public PeakShiftSetting Monday { get { throw new NotImplementedException(); } }
        public PeakShiftSetting Tuesday { get { throw new NotImplementedException(); } }
        public PeakShiftSetting Wednesday { get { throw new NotImplementedException(); } }
        public PeakShiftSetting Thursday { get { throw new NotImplementedException(); } }
        public PeakShiftSetting Friday { get { throw new NotImplementedException(); } }
        public PeakShiftSetting Saturday { get { throw new NotImplementedException(); } }
        public PeakShiftSetting Sunday { get { throw new NotImplementedException(); } }
        public bool IsActive { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool IsReadOnly { get { throw new NotImplementedException(); } }
        public int RestorePowerThreshold { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int RestorePowerThresholdLimitMax { get { throw new NotImplementedException(); } }
        public int RestorePowerThresholdLimitMin { get { throw new NotImplementedException(); } }
        public bool IsRestorePowerThresholdReadOnly { get { throw new NotImplementedException(); } }
        public bool IsDOWSettingsPolicySet { get { throw new NotImplementedException(); } }
        public void ChangeSettings(List<PeakShiftSetting> settings) { throw new NotImplementedException(); }
        public PeakShiftState GetCurrentState(out TimeSpan delay) { throw new NotImplementedException(); }
        public PeakShiftSetting GetPolicySetting(DayOfWeek day) { throw new NotImplementedException(); }
        public int GetPSFeatureEnablementPolicyValue() { throw new NotImplementedException(); }
        public int GetRestorePowerThresholdPolicyValue(int current) { throw new NotImplementedException(); }
    }

    public class PeakShiftSetting
    {
        public DayOfWeek Day { get { throw new NotImplementedException(); } }
        public bool IsEnabled { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool IsPowerNoChargeEnabled { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public DateTime OnBatteryTime { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public DateTime OnPowerNoChargeTime { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public DateTime OnPowerWithChargeTime { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
    }
}
