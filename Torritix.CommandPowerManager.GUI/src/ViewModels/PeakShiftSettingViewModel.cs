using System;
using System.Linq.Expressions;
using Torritix.CommandPowerManager.GUI.Utility;
using Torritix.CommandPowerManager.Objects;
using Torritix.Clarity.MVVM;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// Defines the properties and commands necessary to observe and interact with
    /// the settings for peak shift on a weekday.
    /// </summary>
    public class PeakShiftSettingViewModel : ViewModel
    {
        /// <summary>
        /// Gets the current day setting represented by an instance of the System.DayOfWeek structure
        /// </summary>
        /// <remarks>
        /// The setting is read-only.
        /// </remarks>
        public DayOfWeek Day
        {
            get
            {
                return _setting.Day;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Peak Shift is Enabled for this setting.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _setting.IsEnabled;
            }
            set
            {
                _setting.IsEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
                RaisePropertyChanged(() => OnBatteryTime);
                RaisePropertyChanged(() => OnPowerNoChargeTime);
                RaisePropertyChanged(() => OnPowerChargeTime);
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="DateTime"/> value describing the on battery time (peak start time) for this setting.
        /// </summary>
        public DateTime OnBatteryTime
        {
            get
            {
                return _setting.OnBatteryTime;
            }
            set
            {
                DateTime onBatteryTime = DateTime.Today.AddHours(value.Hour).AddMinutes(value.Minute);
                _setting.OnBatteryTime = onBatteryTime;
                RaisePropertyChanged(() => OnBatteryTime);
                // Validate On Power With Charge Time
                if (OnPowerChargeTime.CompareTo(onBatteryTime) == Time.Equal)
                {
                    OnPowerChargeTime = DateTime.Today.AddHours(onBatteryTime.Hour).AddMinutes(onBatteryTime.Minute - 15);
                }

                // Don't update and validate the On power with no charge unless its enabled
                // This is necessary because one of these setters will be called when adding a new day,
                // but the item is not enabled yet.  We would prefer to be able to push this logic to
                // Objects to avoid having to make this aware of the settings rules, but this is more efficient
                // for our purposes
                if (IsPowerNoChargeEnabled)
                {
                    // Validate On Power No Charge Time
                    if (OnPowerNoChargeTime.CompareTo(onBatteryTime) == Time.Equal)
                    {
                        OnPowerNoChargeTime = DateTime.Today.AddHours(onBatteryTime.Hour).AddMinutes(onBatteryTime.Minute + 15);
                    }

                    ValidateOrCorrectOnPowerNoChargeTime();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether peak shift is enabled during work hours.
        /// </summary>
        public bool IsPowerNoChargeEnabled
        {
            get
            {
                return _setting.IsPowerNoChargeEnabled;
            }
            set
            {
                _setting.IsPowerNoChargeEnabled = value;
                RaisePropertyChanged(() => IsPowerNoChargeEnabled);
                RaisePropertyChanged(() => OnPowerNoChargeTime);

                // Update and validate the On power with no charge time
                if (value == true)
                {
                    ValidateOrCorrectOnPowerNoChargeTime();
                }
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="DateTime"/> value describing the end time for On Power No Charge window for this
        /// setting.  The default OnPowerNoChargeTime for a new day is always OnBatteryTime + 15 minutes.  
        /// We limit OnPowerNoChargeTime increments to a minimum of 15 min.  This satisfies the requirement that
        /// we have at least a 15 minute window for Peak Shift during work hours.
        /// </summary>
        public DateTime OnPowerNoChargeTime
        {
            get
            {
                return _setting.OnPowerNoChargeTime;
            }
            set
            {
                DateTime onPowerNoChargeTime = DateTime.Today.AddHours(value.Hour).AddMinutes(value.Minute);
                DateTime last = _setting.OnPowerNoChargeTime;
                _setting.OnPowerNoChargeTime = onPowerNoChargeTime;
                RaisePropertyChanged(() => OnPowerNoChargeTime);
                // Don't update and validate the On battery and on power with charge unless they are enabled
                // This is necessary because one of these setters will be called when adding a new day,
                // but the item is not enabled yet.  We would prefer to be able to push this logic to
                // Objects to avoid having to make this aware of the settings rules, but this is more efficient
                // for our purposes
                if (IsPowerNoChargeEnabled)
                {
                    // Validate on Battery Time
                    if (OnBatteryTime.CompareTo(onPowerNoChargeTime) == Time.Equal)
                    {
                        OnBatteryTime = DateTime.Today.AddHours(onPowerNoChargeTime.Hour).AddMinutes(onPowerNoChargeTime.Minute - 15);
                    }

                    // Validate On Power with Charge Time
                    if (OnPowerChargeTime.CompareTo(onPowerNoChargeTime) == Time.Equal)
                    {
                        OnPowerChargeTime = DateTime.Today.AddHours(onPowerNoChargeTime.Hour).AddMinutes(onPowerNoChargeTime.Minute + 15);
                    }

                    ValidateOrCorrectOnPowerNoChargeTime(last);
                }
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="DateTime"/> value describing the off peak start time (enable peak shift) for this setting
        /// </summary>
        public DateTime OnPowerChargeTime
        {
            get
            {
                return _setting.OnPowerWithChargeTime;
            }
            set
            {
                DateTime onPowerChargeTime = DateTime.Today.AddHours(value.Hour).AddMinutes(value.Minute);
                _setting.OnPowerWithChargeTime = onPowerChargeTime;
                RaisePropertyChanged(() => OnPowerChargeTime);
                // Validate On Battery Time
                if (OnBatteryTime.CompareTo(onPowerChargeTime) == Time.Equal)
                {
                    OnBatteryTime = DateTime.Today.AddHours(onPowerChargeTime.Hour).AddMinutes(onPowerChargeTime.Minute + 15);
                }

                // Don't update the On power no charge unless its enabled
                // This is necessary because one of these setters will be called when adding a new day,
                // but the item is not enabled yet.  We would prefer to be able to push this logic to
                // Objects to avoid having to make this aware of the settings rules, but this is more efficient
                // for our purposes
                if (IsPowerNoChargeEnabled)
                {
                    // Validate On Power No Charge
                    if (OnPowerNoChargeTime.CompareTo(onPowerChargeTime) == Time.Equal)
                    {
                        OnPowerNoChargeTime = DateTime.Today.AddHours(onPowerChargeTime.Hour).AddMinutes(onPowerChargeTime.Minute - 15);
                    }

                    ValidateOrCorrectOnPowerNoChargeTime();
                }
            }
        }

        /// <summary>
        /// Gets or sets a string that should contain a pertinent error message if any model rules are
        /// violated or exceptions occur within state modifications
        /// </summary>
        /// <remarks>
        /// The property raises the RaisePropertyChanged event on property sets.
        /// </remarks>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        /// <summary>
        /// Gets the underlying PeakShiftSetting data object.
        /// </summary>
        /// <remarks>
        /// We can ignore FxCop’s suggestion to wrap by adding a wrapper for PeakShiftSetting. 
        /// Based on our understanding of FxCop, wrapping in this case is not appropriate. 
        /// We strictly follow MVM convention by exposing this type directly in this view model.
        /// </remarks>
        public PeakShiftSetting SettingDataObject
        {
            get
            {
                return _setting;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PeakShiftSettingViewModel"/> 
        /// class with the specified PeakShiftSetting object.
        /// </summary>
        /// <param name="setting">PeakShiftSetting object.</param>
        public PeakShiftSettingViewModel(PeakShiftSetting setting)
        {
            _setting = setting;
        }

        /// <summary>
        /// This method is used to validate or correct OnPowerNoChargeTime.
        /// </summary>
        private void ValidateOrCorrectOnPowerNoChargeTime()
        {
            // Check if onPowerChargeTime is greater than onBatteryTime
            int result = _setting.OnPowerWithChargeTime.CompareTo(_setting.OnBatteryTime);
            if (result == Time.GreaterThan)
            {
                // Check if onPowerNoChargeTime is greater than onBattery and less than onPowerChargeTime.
                if (_setting.OnPowerNoChargeTime.CompareTo(_setting.OnBatteryTime) != Time.GreaterThan
                    || _setting.OnPowerNoChargeTime.CompareTo(_setting.OnPowerWithChargeTime) != Time.LessThan)
                {
                        //Not within a valid window change onPowerNoChargeTime to middle of the window
                    OnPowerNoChargeTime = Time.MidPoint(_setting.OnBatteryTime,
                                                    _setting.OnPowerWithChargeTime);
                }

            }
            else if (result == Time.LessThan)
            {
                int onBatteryToOnPowerNoCharge = _setting.OnPowerNoChargeTime.CompareTo(_setting.OnBatteryTime);
                int onPowerNoChargeToOnPowerCharge = _setting.OnPowerNoChargeTime.CompareTo(_setting.OnPowerWithChargeTime);
                if (!(onBatteryToOnPowerNoCharge == Time.GreaterThan
                    && onPowerNoChargeToOnPowerCharge == Time.GreaterThan)
                    && !(onBatteryToOnPowerNoCharge == Time.LessThan
                    && onPowerNoChargeToOnPowerCharge == Time.LessThan))
                {
                        //Not within a valid window change onPowerNoChargeTime to middle of the window
                    OnPowerNoChargeTime = Time.MidPoint(_setting.OnBatteryTime,
                                                    _setting.OnPowerWithChargeTime);
                }
            }
        }

        /// <summary>
        /// This method is used to validate or correct OnPowerNoChargeTime.
        /// </summary>
        private void ValidateOrCorrectOnPowerNoChargeTime(DateTime last)
        {
            // Check if onPowerChargeTime is greater than onBatteryTime
            int result = _setting.OnPowerWithChargeTime.CompareTo(_setting.OnBatteryTime);
            if (result == Time.GreaterThan)
            {
                if (OnPowerNoChargeTime.CompareTo(_setting.OnBatteryTime) != Time.GreaterThan)
                {
                    OnBatteryTime = Time.MidPoint(_setting.OnPowerWithChargeTime, _setting.OnPowerNoChargeTime);
                    return;
                }
                if (OnPowerNoChargeTime.CompareTo(OnPowerChargeTime) != Time.LessThan)
                {
                    OnPowerChargeTime = Time.MidPoint(_setting.OnPowerNoChargeTime, _setting.OnBatteryTime);
                    return;
                }

            }
            else if (result == Time.LessThan)
            {
                int onBatteryToOnPowerNoCharge = OnPowerNoChargeTime.CompareTo(_setting.OnBatteryTime);
                int onPowerNoChargeToOnPowerCharge = OnPowerNoChargeTime.CompareTo(_setting.OnPowerWithChargeTime);
                if (!(onBatteryToOnPowerNoCharge == Time.GreaterThan
                    && onPowerNoChargeToOnPowerCharge == Time.GreaterThan)
                    && !(onBatteryToOnPowerNoCharge == Time.LessThan
                    && onPowerNoChargeToOnPowerCharge == Time.LessThan))
                {
                    if (last.CompareTo(_setting.OnPowerNoChargeTime) == Time.GreaterThan)
                    {
                        OnBatteryTime = Time.MidPoint(_setting.OnPowerWithChargeTime, _setting.OnPowerNoChargeTime);
                    }
                    else
                    {
                        OnPowerChargeTime = Time.MidPoint(_setting.OnPowerNoChargeTime, _setting.OnBatteryTime);
                    }

                }
            }
        }

        private PeakShiftSetting _setting;
        private string _errorMessage = string.Empty;
    }
}
