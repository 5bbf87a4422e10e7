/*
 * Converts a multi-select flag to a list SelectionMode and back. True gives Multiple, while false,
 * null or a value that is not a bool gives Single. ConvertBack returns true only for Multiple, so
 * Extended maps to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Data;

namespace Torritix.CommandPowerManager.GUI.Converters
{
    
    [ValueConversion(typeof(bool), typeof(SelectionMode))]
    public class BooleanToSelectionMode : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? isMultiSelect = value as bool?;
            SelectionMode toSelectionMode = SelectionMode.Single;
            if (isMultiSelect == true)
            {
                toSelectionMode = SelectionMode.Multiple;
            }
            return toSelectionMode;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SelectionMode? selectionMode = value as SelectionMode?;
            return selectionMode == SelectionMode.Multiple;
        }
    }
}
