/*
 * Wraps one day's AdvancedChargeSetting for binding, reading and writing its fields directly and
 * raising change notifications. The start and end setters normalize values to today's date. When
 * the two times would be equal, the setter moves the other one by
 * BatteryAdvancedChargeProvider.AdvancedChargeTimeInterval minutes so they do not match.
 */
using System;
using Torritix.CommandPowerManager.Objects;
using Torritix.Clarity.MVVM;

namespace Torritix.CommandPowerManager.GUI.ViewModels
{
    /// <summary>
    /// View model for AdvancedChargeSetting objects
    /// </summary>
    public class AdvancedChargeSettingViewModel : ViewModel
    {
        /// <summary>
        /// The wrapped object is changed in place, and SettingDataObject returns this same
        /// instance.
        /// </summary>
        private AdvancedChargeSetting _setting;
        private string _errorMessage = string.Empty;

        public AdvancedChargeSettingViewModel(AdvancedChargeSetting setting)
        {
            this._setting = setting;
        }

        /// <summary>
        /// View model contained setting object
        /// </summary>
        public AdvancedChargeSetting SettingDataObject
        {
            get
            {
                return this._setting;
            }
        }

        /// <summary>
        /// Get day that contains this setting
        /// </summary>
        public DayOfWeek Day
        {
            get { return this._setting.Day; }
        }

        /// <summary>
        /// Get and set if advanced charge setting is enabled for specific day
        /// </summary>
        public bool IsEnabled
        {
            get { return this._setting.IsEnabled; }
            set { 
                this._setting.IsEnabled = value; 
                // Start and end changes are announced too, so views bound to them re-read the
                // times when the day is switched on or off.
                RaisePropertyChanged(() => IsEnabled);
                RaisePropertyChanged(() => StartOfDayTime);
                RaisePropertyChanged(() => EndOfDayTime);
            }
        }

        /// <summary>
        /// Get and set start of day time, automatically adjusting end of day time if it equals start of day time
        /// </summary>
        public DateTime StartOfDayTime
        {
            get
            {
                return this._setting.StartOfDayTime;
            }
            set
            {
                // Only hour and minute are kept, on today's date. Seconds and the incoming date
                // are dropped, so the equality check with the end time compares like with like.
                DateTime startTime = DateTime.Today.AddHours(value.Hour).AddMinutes(value.Minute);
                this._setting.StartOfDayTime = startTime;

                RaisePropertyChanged(() => StartOfDayTime);

                //ensure end time differs from start time
                if (EndOfDayTime.CompareTo(startTime) == 0)
                {
                    // Assigning through the EndOfDayTime setter stores and announces the shifted
                    // end. Because that setter rebuilds the value from hour and minute on today's
                    // date, an end pushed past midnight wraps to the early hours of today.
                    EndOfDayTime = DateTime.Today.AddHours(startTime.Hour).AddMinutes(startTime.Minute + BatteryAdvancedChargeProvider.AdvancedChargeTimeInterval);
                }
            }
        }

        /// <summary>
        /// Get and set end of day time, automatically adjusting start of day time if it equals end of day time
        /// </summary>
        public DateTime EndOfDayTime
        {
            get
            {
                return this._setting.EndOfDayTime;
            }
            set
            {
                DateTime endTime = DateTime.Today.AddHours(value.Hour).AddMinutes(value.Minute);
                this._setting.EndOfDayTime = endTime;

                RaisePropertyChanged(() => EndOfDayTime);

                //ensure start time differs from end time
                if (StartOfDayTime.CompareTo(endTime) == 0)
                {
                    // Mirrors the start setter: the start moves to one interval after the end, so
                    // the end stays where the user put it.
                    StartOfDayTime = DateTime.Today.AddHours(endTime.Hour).AddMinutes(endTime.Minute + BatteryAdvancedChargeProvider.AdvancedChargeTimeInterval);
                }
            }
        }

        /// <summary>
        /// Get and set error message, used to display error messages related to this setting
        /// </summary>
        public string ErrorMessage
        {
            // Kept only in the view model and never written to the setting object.
            get { return this._errorMessage; }
            set { 
                this._errorMessage = value; 
                RaisePropertyChanged(() => ErrorMessage);
            }
        }
    }
}
