/*
 * Returns one of two configurable Visibility values depending on whether the bound
 * BatteryChargeModeModifyFlag equals the State property, so XAML can show or hide an element for
 * one specific modify state. As a MarkupExtension it can be declared inline with property setters,
 * and ProvideValue hands back that same configured instance.
 */
using Torritix.CommandPowerManager.Objects;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    [ValueConversion(typeof(BatteryChargeModeModifyFlag), typeof(Visibility))]
    public class BatteryChargeModeModifyStateToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public Visibility StateTrueVisibility { get; set; }
        public Visibility StateFalseVisibility { get; set; }
        public BatteryChargeModeModifyFlag State { get; set; }

        /// <summary>
        /// With these defaults an element is shown only when the flag is Modifiable and is
        /// collapsed otherwise.
        /// </summary>
        public BatteryChargeModeModifyStateToVisibilityConverter() : base()
        {
            StateTrueVisibility = Visibility.Visible;
            StateFalseVisibility = Visibility.Collapsed;
            State = BatteryChargeModeModifyFlag.Modifiable;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts false, so a null or non-flag value, whose cast throws and is caught, produces
            // StateFalseVisibility.
            bool compare = false;

            try
            {
                BatteryChargeModeModifyFlag state = (BatteryChargeModeModifyFlag)value;
                compare = state == this.State;

            }
            catch (Exception )
            {
                // do nothing, 
            }

            return compare ? StateTrueVisibility : StateFalseVisibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
