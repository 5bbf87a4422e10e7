/*
 * Torritix styled check box: its look comes from the theme style keyed on this type.
 */
namespace Torritix.Clarity.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Torritix styled check box.
    /// </summary>
    public class Torritix_CheckBox : CheckBox
    {
        static Torritix_CheckBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_CheckBox),
                new FrameworkPropertyMetadata(typeof(Torritix_CheckBox)));
        }
    }
}
