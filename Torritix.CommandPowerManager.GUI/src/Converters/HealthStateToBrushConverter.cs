using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Data;
using System.Windows.Media;
using Torritix.CommandPowerManager.Objects;

namespace Torritix.CommandPowerManager.GUI.Converters
{
	/// <summary>
	/// Converter class to Convert Battery health state to respective brush.
	/// </summary>
	[ValueConversion(typeof(BatteryHealthState), typeof(Brush))]
	public class HealthStateToBrushConverter : MarkupExtension, IValueConverter
	{
        #region Properties

		/// <summary>
		/// Current battery health state.
		/// </summary>
        public BatteryHealthState State { get; set; }

		/// <summary>
        /// Brush mentioned when battery health state is Excellent.
		/// </summary>
		public Brush ExcellentBrush { get; set; }

        /// <summary>
        /// Brush mentioned when battery health state is Good.
        /// </summary>
        public Brush GoodBrush { get; set; }

        /// <summary>
        /// Brush mentioned when battery health state is Fair.
        /// </summary>
        public Brush FairBrush { get; set; }

        /// <summary>
        /// Brush mentioned when battery health state is Poor.
		/// </summary>
        public Brush PoorBrush { get; set; }

        /// <summary>
        /// Brush mentioned when battery health state is invalid i.e. no battery battery installed or faulty battery.
		/// </summary>
		public Brush EmptyBrush { get; set; }
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes HealthStateToBrushConverter object.
		/// </summary>
        // Default constructor is mentioned to specify default values.
		public HealthStateToBrushConverter()
		{
            State = default(BatteryHealthState);

            ExcellentBrush = Application.Current.FindResource("BrushDarkGreen") as SolidColorBrush;
			
            GoodBrush = Application.Current.FindResource("BrushDarkGreen") as SolidColorBrush;

            FairBrush = Application.Current.FindResource("BrushYellow") as SolidColorBrush;

            PoorBrush = Application.Current.FindResource("BrushRed") as SolidColorBrush;

            EmptyBrush = Application.Current.FindResource("BrushBlue") as SolidColorBrush;
		}
		#endregion

		#region Override Methods

		/// <summary>
		/// When implemented in a derived class, returns an object that is provided as the value 
		/// of the target property for this markup extension. 
		/// </summary>
		/// <param name="serviceProvider"></param>
		/// <returns></returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}
		#endregion

		#region IValueConverter Implementation

		/// <summary>
        /// Converts battery health state to respective brush.
		/// </summary>
		/// <param name="value">Battery health state.</param>
		/// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">Not Implemented.</param>
        /// <param name="culture">Not Implemented.</param>
		/// <returns>Brush corresponding to specified battery health state.</returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			Brush brush = EmptyBrush;
			try
			{
                BatteryHealthState batteryState = (BatteryHealthState)value;

                if (batteryState != BatteryHealthState.NoOrFaultyBattery && batteryState >= State)
				{
                    switch (batteryState)
					{
                        case BatteryHealthState.Excellent:
							brush = ExcellentBrush;
							break;
                        case BatteryHealthState.Good:
							brush = GoodBrush;
							break;
                        case BatteryHealthState.Fair:
                            brush = FairBrush;
							break;
                        case BatteryHealthState.Poor:
                            brush = PoorBrush;
							break;
					}
				}
				else
				{
					brush = EmptyBrush;
				}
			}
			catch(Exception)
			{
				brush = EmptyBrush;
			}

			return brush;
		}

		/// <summary>
		/// Converts Brush to Battery Health state(Not Implemented).
		/// </summary>
		/// <param name="value">Brush should be same as corresponding brush corresponding to specified health state.</param>
		/// <param name="targetType">The type of the binding source property.</param>
		/// <param name="parameter">Not Implemented</param>
		/// <param name="culture">Not implemented</param>
		/// <returns>Battery health state corresponding to specified brush</returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
