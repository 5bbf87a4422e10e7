/*
 * Turns a CustomChargeModeParams into one line of text and back for property-grid editing.
 * ConvertTo writes Deadband, Maximum, Minimum, Start and Stop in that fixed order, and ConvertFrom
 * reads the values back by position in that same order. The two orders must stay aligned, or an
 * edited line lands in the wrong fields.
 */
namespace Torritix.CommandPowerManager.Simulation.Bios
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// This class provides support for converting a CustomChargeModeParams class instance into a
    /// comma-separated string of its values, as displayed in a property grid, and vice versa.
    /// </summary>
    public class CustomChargeParamsConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returns true for the params type itself. String destinations are left to the base
        /// converter, which accepts them.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(CustomChargeModeParams))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is CustomChargeModeParams)
            {
                CustomChargeModeParams ccmp = (CustomChargeModeParams)value;

                // Generate a string of the format param1Value,param2Value,param3Value,..., etc.
                return string.Format("{0},{1},{2},{3},{4}",
                    ccmp.Deadband, ccmp.Maximum, ccmp.Minimum, ccmp.Start, ccmp.Stop);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Splits the text on commas and spaces and drops empty pieces, so "5, 100,  20" gives
        /// three tokens. The token count decides how many fields are filled from the front. For
        /// example, "5,100" sets Deadband to 5 and Maximum to 100 and leaves the rest at their
        /// constructor defaults.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Handle case where value is of a string type.
            // - Break out the params from the string and assign them to the corresponding variables of CustomChargeModeParams
            // - Return an instantiation of CustomChargeModeParams with the appropriate variables set.
            if (value is string)
            {
                // Any exception inside this block is replaced by an ArgumentException that quotes
                // the input text. This includes a FormatException or OverflowException from a bad
                // token. The original exception is not attached.
                try
                {
                    string customParamsString = (string)value;

                    // Split the string value into an array of strings - each corresponding to each parameter value.
                    List<string> customParams = new List<string>(customParamsString.Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries));

                    // Assign variables based on number of params specified
                    CustomChargeModeParams ccmp = new CustomChargeModeParams();
                    int count = customParams.Count;
                    // Only lists of one to five tokens are applied. A longer list assigns nothing
                    // and returns a freshly constructed object.
                    if (count <= 5)
                    {
                        if (count >= 5)
                        {
                            // Convert.ToInt32 parses with the current culture and throws on
                            // non-numeric text or on values outside the Int32 range.
                            ccmp.Stop = Convert.ToInt32(customParams[4]);
                        }
                        if (count >= 4)
                        {
                            ccmp.Start = Convert.ToInt32(customParams[3]);
                        }
                        if (count >= 3)
                        {
                            ccmp.Minimum = Convert.ToInt32(customParams[2]);
                        }
                        if (count >= 2)
                        {
                            ccmp.Maximum = Convert.ToInt32(customParams[1]);
                        }
                        if (count >= 1)
                        {
                            ccmp.Deadband = Convert.ToInt32(customParams[0]);
                        }
                    }
                    return ccmp;
                }
                catch
                {
                    // Supply an informational message when an exception is caught
                    throw new ArgumentException("Cannot convert '" + (string)value + "' to type CustomChargeModeParams");
                }
            }

            // Non-string input goes to the base converter, which throws NotSupportedException for
            // types it cannot handle.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
