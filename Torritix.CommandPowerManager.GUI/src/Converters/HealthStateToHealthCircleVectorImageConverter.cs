using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Data;
using Torritix.CommandPowerManager.Objects;

namespace Torritix.CommandPowerManager.GUI.Converters
{
	/// <summary>
	/// Converter class to Convert Battery health state to respective vector image.
	/// </summary>
	[ValueConversion(typeof(BatteryHealthState), typeof(Vector))]
	public class HealthStateToHealthCircleVectorImageConverter : MarkupExtension, IValueConverter
	{
		#region Properties
        /// <summary>
        /// Current battery health state
        /// </summary>
        public BatteryHealthState State { get; set; }

		/// <summary>
		/// Battery health state vector image resource name when specified state matches with current state
		/// </summary>
		public string StateTrueVector { get; set; }

		/// <summary>
		/// Battery health state vector image resource name when specified state is not matches with current state
		/// </summary>
		public string StateFalseVector { get; set; }
		#endregion
        #region Constructor

		/// <summary>
		/// Initializes HealthStateToHealthCircleVectorImageConverter object.
		/// </summary>
        // Default constructor is mentioned to specify default values.
		public HealthStateToHealthCircleVectorImageConverter()
		{
			StateTrueVector = "GeometryBatteryHealthCircleFilled";

			StateFalseVector = "GeometryBatteryHealthCircleEmpty";

            State = default(BatteryHealthState);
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
        /// Converts battery health state to vector image
		/// </summary>
		/// <param name="value">Battery health state</param>
        /// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">Not Implemented</param>
		/// <param name="culture">Not implemented</param>
		/// <returns>Resource key to vector image corresponding to specified state</returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string imageKey = "GeometryBatteryHealthCircleEmpty";
			try
			{
				bool stateIsMatching = false;

                BatteryHealthState batteryState = (BatteryHealthState)value;

                if (batteryState != BatteryHealthState.NoOrFaultyBattery && batteryState >= State)
				{
					stateIsMatching = true;
				}

				imageKey = stateIsMatching ? StateTrueVector : StateFalseVector;
			}
			catch (Exception)
			{
				// no log as log is not required when state can not be determined
			}

			return Application.Current.FindResource(imageKey);
		}

		/// <summary>
		/// Converts vector image to battery health state(Not Implemented)
		/// </summary>
		/// <param name="value">Should have resource key of vector image corresponding to health state</param>
		/// <param name="targetType">The type of the binding source property.</param>
		/// <param name="parameter">Not Implemented</param>
		/// <param name="culture">Not implemented</param>
		/// <returns>Battery health state corresponding to specified resource key to vector image</returns>
        // This function is mentioned as converter is obligated to implement this function.
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
