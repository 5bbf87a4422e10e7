using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Torritix.Clarity.Controls;
using Microsoft.Win32;
using Torritix.CommandPowerManager.GUI.Utility;
using Torritix.CommandPowerManager.GUI.ViewModels;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for PeakShiftMainView.xaml
    /// </summary>
    public partial class PeakShiftMainView : UserControl
    {
        public PeakShiftMainView()
        {
            InitializeComponent();
            DataContext = MainViewModel.PeakShift;
        }

        #region TextBox Events

        // Allow only number to enter
        private void TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Remove % symbol before validating text input
            try
            {
                string newtext = e.Text.Replace("%", string.Empty);
                Convert.ToInt32(newtext);
            }
            catch { e.Handled = true; }
        }

        // After user hit enter, whitespace is removed and focus moves on
        private void TextBox_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                txt.Text = System.Text.RegularExpressions.Regex.Replace(txt.Text, @"\s", string.Empty);
                txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        // Remove % when get focus
        // Select all contents
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            txt.Text = txt.Text.Replace("%", string.Empty);
            txt.SelectAll();
            e.Handled = true;
        }

        // Mouse select contents of separate texboxes outside of GotFocus event
        private void TextBox_Mouse(object sender, MouseButtonEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            txt.SelectAll();
        }

        #endregion
    }
}
