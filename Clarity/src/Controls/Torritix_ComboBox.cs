/*
 * Torritix styled combo box: its look comes from the theme style keyed on this type.
 */
namespace Torritix.Clarity.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Torritix styled combo box.
    /// </summary>
    public class Torritix_ComboBox : ComboBox
    {
        static Torritix_ComboBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_ComboBox),
                new FrameworkPropertyMetadata(typeof(Torritix_ComboBox)));
        }
    }
}
