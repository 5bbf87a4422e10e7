using System.Windows;
using System.Windows.Controls;

namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// Torritix styled text box.
    /// </summary>
    public class Torritix_TextBox : TextBox
    {
        /// <summary>
        /// Identifies the TextBoxType dependency property.
        /// </summary>
        public static readonly DependencyProperty TextBoxTypeProperty =
            DependencyProperty.Register("TextBoxType", typeof(TorritixTextBoxType), typeof(Torritix_TextBox),
            new FrameworkPropertyMetadata(TorritixTextBoxType.Standard, FrameworkPropertyMetadataOptions.AffectsRender, TextBoxTypeChanged));

        /// <summary>
        /// Get/set the style of text box
        /// </summary>
        public TorritixTextBoxType TextBoxType
        {
            get { return (TorritixTextBoxType)GetValue(TextBoxTypeProperty); }
            set { SetValue(TextBoxTypeProperty, value); }
        }

        /// <summary>
        /// Change the textbox type by switching the style.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="args"></param>
        private static void TextBoxTypeChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
        {
            Torritix_TextBox textBox = instance as Torritix_TextBox;

            if (textBox != null)
            {
                switch (textBox.TextBoxType)
                {
                    case TorritixTextBoxType.Standard:
                        textBox.Style = Application.Current.TryFindResource("StandardTextBox") as Style;
                        break;
                    case TorritixTextBoxType.Dark:
                        textBox.Style = Application.Current.TryFindResource("DarkTextBox") as Style;
                        break;
                    default:
                        textBox.Style = Application.Current.TryFindResource("StandardTextBox") as Style;
                        break;
                }
            }
        }

        /// <summary>
        /// Identifies the IsInvalid dependency property.
        /// </summary>
        public static readonly DependencyProperty IsInvalidProperty =
            DependencyProperty.Register("IsInvalid", typeof(bool), typeof(Torritix_TextBox),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Get/set whether the text box contains invalid data.
        /// </summary>
        public bool IsInvalid
        {
            get { return (bool)GetValue(IsInvalidProperty); }
            set { SetValue(IsInvalidProperty, value); }
        }

        /// <summary>
        /// Identifies the Watermark dependency property.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(Torritix_TextBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Get/set the watermark text on the text box.
        /// </summary>
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// Torritix text box constructor.
        /// </summary>
        public Torritix_TextBox()
        {
        }

        static Torritix_TextBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_TextBox),
                new FrameworkPropertyMetadata(typeof(Torritix_TextBox)));
        }
    }
}
