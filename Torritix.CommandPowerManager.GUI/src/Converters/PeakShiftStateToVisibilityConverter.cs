using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Data;
using Torritix.CommandPowerManager.Objects;

namespace Torritix.CommandPowerManager.GUI.Converters
{
	/// <summary>
	/// Converter class to Convert Peak shift state to visibility.
	/// </summary>
	[ValueConversion(typeof(PeakShiftState), typeof(Visibility))]
	public class PeakShiftStateToVisibilityConverter : MarkupExtension, IValueConverter
	{
		#region Properties

        /// <summary>
        /// Current peak shift state.
        /// </summary>
        public PeakShiftState State { get; set; }

		/// <summary>
        /// Visibility when specified state matches with current state.
		/// </summary>
		public Visibility StateTrueVisibility { get; set; }

		/// <summary>
        /// Visibility when specified state is not matches with current state.
		/// </summary>
		public Visibility StateFalseVisibility { get; set; }
		#endregion
		#region Constructor

		/// <summary>
		/// Initializes PeakShiftStateToVisibilityConverter object.
		/// </summary>
        // Default constructor is mentioned to specify default values.
		public PeakShiftStateToVisibilityConverter()
		{
			StateTrueVisibility = Visibility.Collapsed;

			StateFalseVisibility = Visibility.Visible;

            State = PeakShiftState.Undefined;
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
        /// Converts peak shift state to visibility.
		/// </summary>
        /// <param name="value">Peak shift state.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">Not Implemented</param>
		/// <param name="culture">Not implemented</param>
        /// <returns>Visibility corresponding to specified peak shift state.</returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
            try
			{
                PeakShiftState shiftState = (PeakShiftState)value;

                bool stateIsMatching = (shiftState == State);
                
                return stateIsMatching ? StateTrueVisibility : StateFalseVisibility;
			}
			catch
			{
				
			}

			return StateFalseVisibility;
		}

		/// <summary>
        /// Converts visibility to peak shift state (Not Implemented).
		/// </summary>
        /// <param name="value">Visibility.</param>
		/// <param name="targetType">The type of the binding source property.</param>
		/// <param name="parameter">Not Implemented</param>
		/// <param name="culture">Not implemented</param>
        /// <returns>Peak shift state corresponding to specified visibility.</returns>
		// This function is mentioned as converter is obligated to implement this function.
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
