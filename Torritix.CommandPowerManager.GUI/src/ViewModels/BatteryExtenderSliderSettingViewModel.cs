/*
 * Adds slider behaviour to the generic setting view model for double values: SliderData holds the
 * range, step sizes and tick spacing bound to the control, and every edit to UserValue is clamped,
 * snapped to ticks and, in preview mode, pushed to the hardware straight away. Pushes are
 * throttled: the first edit of a preview session always goes through, and later ones only once
 * they move at least the threshold away from the last pushed value. The screen brightness and
 * keyboard illumination view models supply range, threshold and provider calls, and wrap the
 * provider's preview mode with the flags that the throttle reads.
 */
using Torritix.CommandPowerManager.Objects;


namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// Range and step data for one slider; Minimum starts at 0 and Maximum at 100 until a subclass
    /// copies the provider's range.
    /// </summary>
    public class SliderData : Torritix.Clarity.MVVM.ViewModel
    {
        private double _maximum = 100;
        /// <summary>
        /// Integer copy of TickFrequency kept in step by its setter and used by RoundToTicks; a
        /// fractional frequency is truncated, so 2.5 becomes 2.
        /// </summary>
        private int _tickFrequencyAsInteger = 1;

        private double _minimum;
        private double _smallChange = 1;
        private double _largeChange = 1;
        private double _tickFrequency = 1;

        public double Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                _minimum = value;
                RaisePropertyChanged(() => Minimum);
            }
        }

        public double Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                _maximum = value;
                RaisePropertyChanged(() => Maximum);
            }
        }

        public double TickFrequency
        {
            get
            {
                return _tickFrequency;
            }
            set
            {
                _tickFrequency = value;
                _tickFrequencyAsInteger = (int)value;
                RaisePropertyChanged(() => TickFrequency);
            }
        }

        public double SmallChange
        {
            get
            {
                return _smallChange;
            }
            set
            {
                _smallChange = value;
                RaisePropertyChanged(() => SmallChange);
            }
        }

        public double LargeChange
        {
            get
            {
                return _largeChange;
            }
            set
            {
                _largeChange = value;
                RaisePropertyChanged(() => LargeChange);
            }
        }

        /// <summary>
        /// Clamps into Minimum..Maximum: with range 0..100, -3 becomes 0 and 120 becomes 100.
        /// </summary>
        public double ValidateRange(double value)
        {
            if (value < Minimum)
            {
                value = Minimum;
            }
            else if (value > Maximum)
            {
                value = Maximum;
            }
            return value;
        }

        public double RoundToTicks(double value)
        {
            // Truncates to an integer, then rounds toward zero to a multiple of the tick: with
            // tick 5, 47.8 becomes 47, 47 / 5 is 9 by integer division, and 9 * 5 gives 45.
            value = (int)value / _tickFrequencyAsInteger * _tickFrequencyAsInteger;
            return value;
        }
    }

    /// <summary>
    /// Battery extender setting view model for settings that use a slider control.
    /// </summary>
    public abstract class BatteryExtenderSliderSettingViewModel : BatteryExtenderSettingViewModelGeneric<double>
    {
        /// <summary>
        /// Whether the current preview session has pushed a value yet; reset by
        /// InitValuesPriorToPreviewMode.
        /// </summary>
        private bool _hasUserValueBeenChangedPreviously;
        /// <summary>
        /// Last value pushed during preview, and the reference point for the threshold test; seeded
        /// at minus the threshold.
        /// </summary>
        private double _lastAppliedValue;
        private SliderData _sliderData;

        #region MutateBrightnessRequest interface

        /// <summary>
        /// Minimum distance from the last pushed value before another push; set to 5 by screen
        /// brightness and to 1 by keyboard illumination.
        /// </summary>
        protected double _lastAppliedValueThreshold;

        /// <summary>
        /// Subclasses pair these with the provider's preview mode and toggle InPreviewMode around
        /// it.
        /// </summary>
        public abstract void EnterPreviewMode(bool isBeActive);

        public abstract void ExitPreviewMode(bool userCancelledChanges);

        #endregion

        /// <summary>
        /// The view model for any battery extender settings that use a slider control.
        /// </summary>
        public BatteryExtenderSliderSettingViewModel()
        {
            // Created here so that derived constructors can set its range before they load the
            // user value.
            SliderData = new SliderData();
        }

        public SliderData SliderData
        {
            get
            {
                return _sliderData;
            }

            set
            {
                _sliderData = value;
                RaisePropertyChanged(() => SliderData);
            }
        }

        /// <summary>
        /// Must run before InPreviewMode becomes true so that the first edit of the session is
        /// pushed unconditionally.
        /// </summary>
        protected void InitValuesPriorToPreviewMode()
        {
            _hasUserValueBeenChangedPreviously = false;

            _lastAppliedValue = -_lastAppliedValueThreshold;
        }

        /// <summary>
        /// Throttle trace with threshold 5: after a first push of 40, a move to 43 is held back,
        /// while 45 or 35 is pushed and becomes the new reference.
        /// </summary>
        private void SetSystemValueDuringPreviewMode(double value)
        {
            if (InPreviewMode)
            {
                bool alterSystemState = false;

                // The incoming value is compared with _userValue before the setter stores it, so
                // the test sees the previous value.
                if (InRestoreDefaultsPressed)
                {
                    // If user has clicked restore defaults, apply if the value is different than
                    // the last applied value, unless it's the first time the value has been changed, which
                    // should imply that it's the default being applied by Restore Defaults. 
                    if ((value != _userValue) && _hasUserValueBeenChangedPreviously)
                    {
                        alterSystemState = true;
                        _hasUserValueBeenChangedPreviously = true;
                    }
                    else
                    {
                        // still set the lastAppliedValue for the value since it was not changed. 
                        _lastAppliedValue = -_lastAppliedValueThreshold;
                    }
                }
                else if (!_hasUserValueBeenChangedPreviously)
                {
                    // if this is the first time the value has been changed, 
                    // apply it regardless of whether it's within the Threshold.
                    alterSystemState = true;
                    _hasUserValueBeenChangedPreviously = true;
                }
                else if ((value >= (_lastAppliedValue + _lastAppliedValueThreshold)) || (value <= (_lastAppliedValue - _lastAppliedValueThreshold)))
                {
                    // if value has changed by the Threshold amount from the last one applied,
                    // do anotherr system state alternation.
                    alterSystemState = true;
                }

                if (alterSystemState)
                {
                    // The system write happens before the UserValue setter stores the value;
                    // _lastAppliedValue moves only when a push occurs.
                    SetSystemValueViaProvider(value);
                    _lastAppliedValue = value;
                }
            }
        }

        /// <summary>
        /// Clamping before tick rounding means the value pushed in preview and the value stored are
        /// identical; with TickFrequency 1, rounding is skipped and fractional slider positions are
        /// kept.
        /// </summary>
        protected override double PreprocessUserValueChange(double value)
        {
            value = SliderData.ValidateRange(value);

            if (SliderData.TickFrequency != 1)
            {
                value = SliderData.RoundToTicks(value);
            }

            SetSystemValueDuringPreviewMode(value);

            return value;
        }
    }

    /// <summary>
    /// Screen brightness slider whose range, ticks and preview mode come from the brightness
    /// setting object.
    /// </summary>
    public class ScreenBrightnessViewModel : BatteryExtenderSliderSettingViewModel
    {
        private ScreenBrightnessSetting _screenBrightnessSetting;

        public ScreenBrightnessViewModel(ScreenBrightnessSetting screenBrightnessSetting)
        {
            _screenBrightnessSetting = screenBrightnessSetting;

            SettingLabel = System.Windows.Application.Current.FindResource("localScreenBrightness") as string;

            // A small step moves brightness by 1 and a large step by 10.
            SliderData.SmallChange = 1;
            SliderData.LargeChange = 10;

            // Range and ticks are copied before LoadUserValue because that load runs through the
            // clamp and tick rounding.
            SliderData.Minimum = _screenBrightnessSetting.SliderData.Minimum;
            SliderData.Maximum = _screenBrightnessSetting.SliderData.Maximum;
            SliderData.TickFrequency = _screenBrightnessSetting.SliderData.TickFrequency;
            _lastAppliedValueThreshold = 5;

            // InPreviewMode is still false here, so loading writes nothing to the system.
            LoadIsSelectedValue();
            LoadUserValue();
        }

        /// <summary>
        /// Resets the throttle, asks the provider to enter preview, and only then raises
        /// InPreviewMode so that edits begin pushing.
        /// </summary>
        public override void EnterPreviewMode(bool isBeActive)
        {
            InitValuesPriorToPreviewMode();

            _screenBrightnessSetting.EnterPreviewMode(isBeActive);

            InPreviewMode = true;
        }

        public override void ExitPreviewMode(bool userCancelledChanges)
        {
            // Cleared before the provider exits so that later edits, such as CancelChanges
            // restoring the snapshot, are not pushed to the system.
            InPreviewMode = false;

            _screenBrightnessSetting.ExitPreviewMode(userCancelledChanges);
        }

        #region Strategy implementation methods

        protected override double GetSystemValueFromProvider()
        {
            // 50 serves both as the seed passed by ref and as the fallback when the read reports
            // failure, so a failed read yields 50.
            int brightnessPercentage = 50;
            bool getValueSucceeded = _screenBrightnessSetting.GetSystemValue(ref brightnessPercentage);
            if (getValueSucceeded == false)
                brightnessPercentage = 50;
            return brightnessPercentage;
        }

        protected override void SetSystemValueViaProvider(double value)
        {
            // The cast truncates toward zero, so 62.9 is written as 62.
            _screenBrightnessSetting.SetSystemValue((int)value);
        }

        protected override void SetCachedSystemValueViaProvider(double value)
        {
            _screenBrightnessSetting.SetCachedSystemValue((int)value);
        }

        protected override bool GetIsSupportedValueFromProvider()
        {
            return _screenBrightnessSetting.IsSupported;
        }

        protected override bool GetIsSelectedValueFromProvider()
        {
            return _screenBrightnessSetting.IsSelected;
        }

        protected override bool GetDefaultIsSelectedValueFromProvider()
        {
            return _screenBrightnessSetting.DefaultIsSelectedValue;
        }

        protected override double GetUserValueFromProvider()
        {
            return _screenBrightnessSetting.UserValue;
        }

        protected override double GetDefaultUserValueFromProvider()
        {
            return _screenBrightnessSetting.DefaultUserValue;
        }

        protected override BatteryExtenderStatusCode SaveSettingValuesToProvider()
        {
            // UserValue is truncated to an int for the provider, as in the preview writes.
            return _screenBrightnessSetting.SetBatteryExtenderSetting(IsSelected, (int)UserValue);
        }
        #endregion
    }

    /// <summary>
    /// Keyboard illumination slider; small and large steps are both 1.
    /// </summary>
    public class KeyboardIlluminationViewModel : BatteryExtenderSliderSettingViewModel
    {
        private KeyboardIlluminationSetting _keyboardIlluminationSetting;

        public KeyboardIlluminationViewModel(KeyboardIlluminationSetting keyboardIlluminationSetting)
        {
            _keyboardIlluminationSetting = keyboardIlluminationSetting;

            SettingLabel = System.Windows.Application.Current.FindResource("localKeyboardIllumination") as string;

            SliderData.SmallChange = 1;
            SliderData.LargeChange = 1;
            SliderData.Minimum = _keyboardIlluminationSetting.SliderData.Minimum;
            SliderData.Maximum = _keyboardIlluminationSetting.SliderData.Maximum;
            SliderData.TickFrequency = _keyboardIlluminationSetting.SliderData.TickFrequency;
            // Threshold 1 means that, after the first push, any move of a whole step or more is
            // pushed.
            _lastAppliedValueThreshold = 1;

            LoadIsSelectedValue();
            LoadUserValue();
        }

        public override void EnterPreviewMode(bool isBeActive)
        {
            // Order matches the screen brightness model: throttle reset, provider preview, then
            // the flag.
            InitValuesPriorToPreviewMode();

            _keyboardIlluminationSetting.EnterPreviewMode(isBeActive);

            InPreviewMode = true;
        }

        public override void ExitPreviewMode(bool userCancelledChanges)
        {
            // Cleared first so that edits made while the provider exits are not pushed.
            InPreviewMode = false;

            _keyboardIlluminationSetting.ExitPreviewMode(userCancelledChanges);
        }

        #region Strategy implementation methods

        protected override double GetSystemValueFromProvider()
        {
            // A failed read falls back to 50, the same value used as the by-ref seed.
            int keyboardBrightnessPercentage = 50;
            bool getValueSucceeded = _keyboardIlluminationSetting.GetSystemValue(ref keyboardBrightnessPercentage);
            if (getValueSucceeded == false)
                keyboardBrightnessPercentage = 50;
            return keyboardBrightnessPercentage;
        }

        protected override void SetSystemValueViaProvider(double value)
        {
            // Truncates the slider value to an int before writing it to the keyboard setting.
            _keyboardIlluminationSetting.SetSystemValue((int)value);
        }

        protected override void SetCachedSystemValueViaProvider(double value)
        {
            _keyboardIlluminationSetting.SetCachedSystemValue((int)value);
        }

        protected override bool GetIsSupportedValueFromProvider()
        {
            return _keyboardIlluminationSetting.IsSupported;
        }

        protected override bool GetIsSelectedValueFromProvider()
        {
            return _keyboardIlluminationSetting.IsSelected;
        }

        protected override bool GetDefaultIsSelectedValueFromProvider()
        {
            return _keyboardIlluminationSetting.DefaultIsSelectedValue;
        }

        protected override double GetUserValueFromProvider()
        {
            return _keyboardIlluminationSetting.UserValue;
        }

        protected override double GetDefaultUserValueFromProvider()
        {
            return _keyboardIlluminationSetting.DefaultUserValue;
        }

        protected override BatteryExtenderStatusCode SaveSettingValuesToProvider()
        {
            // Sends the selection and the truncated user value, returning the provider's status
            // code.
            return _keyboardIlluminationSetting.SetBatteryExtenderSetting(IsSelected, (int)UserValue);
        }
        #endregion
    }
}
