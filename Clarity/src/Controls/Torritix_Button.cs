/*
 * Torritix styled button: its look comes from the theme style keyed on this type.
 */
namespace Torritix.Clarity.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Torritix styled button.
    /// </summary>
    public class Torritix_Button : Button
    {
        static Torritix_Button()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_Button),
                new FrameworkPropertyMetadata(typeof(Torritix_Button)));
        }
    }
}
