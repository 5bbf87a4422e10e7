/*
 * Code-behind for a settings window whose text boxes take whole numbers. Typed input is filtered,
 * and Enter strips whitespace and moves focus to the next control. Focusing a box removes any
 * percent sign and selects the text, and a mouse event selects it again. Presses on grid view
 * column headers are swallowed.
 */
using Torritix.Clarity.Controls;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for BatteryExtenderSettingsView.xaml
    /// </summary>
    public partial class BatteryExtenderSettingsView : Torritix_Window
    {
        public BatteryExtenderSettingsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Marks a keystroke handled, so it never reaches the box, unless its text minus percent
        /// signs parses as an Int32. "7" passes, while "a", "." or a lone "%" (which becomes an
        /// empty string) throw and are blocked.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                string text = e.Text.Replace("%", String.Empty);

                Convert.ToInt32(text);
            }
            catch
            {
                e.Handled = true;
            }
        }

        private void TextBox_KeyUp(Object sender, KeyEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Removing whitespace before focus leaves keeps spaces out of the value committed
                // when the box loses focus.
                textBox.Text = Regex.Replace(textBox.Text, @"\s", String.Empty);
                textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Dropping the percent sign leaves only the bare number to edit, and SelectAll lets
            // the next keystroke replace it.
            textBox.Text = textBox.Text.Replace("%", String.Empty);
            textBox.SelectAll();
            e.Handled = true;
        }
        private void TextBox_Mouse(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.SelectAll();
        }

        /// <summary>
        /// Marking the press handled keeps it from going on to the column header.
        /// </summary>
        private void GridViewColumnHeader_PreviewMouseDown(Object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
