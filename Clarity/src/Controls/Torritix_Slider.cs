/*
 * Torritix styled slider: its look comes from the theme style keyed on this type.
 */
namespace Torritix.Clarity.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Torritix styled slider.
    /// </summary>
    public class Torritix_Slider : Slider
    {
        static Torritix_Slider()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_Slider),
                new FrameworkPropertyMetadata(typeof(Torritix_Slider)));
        }
    }
}
