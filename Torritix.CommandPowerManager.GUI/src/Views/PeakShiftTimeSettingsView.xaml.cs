/*
 * Opens a transparent window bound to the peak-shift view model shared with PeakShiftMainView, and
 * labels four time marks at 0:00, 6:00, 12:00 and 18:00 in the current culture's short time
 * format.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Torritix.Clarity.Controls;
using Torritix.CommandPowerManager.GUI.ViewModels;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for PeakShiftTimeSettingsView.xaml
    /// </summary>
    public partial class PeakShiftTimeSettingsView : Torritix_Window
    {
        public PeakShiftTimeSettingsView()
        {
            InitializeComponent();

            DataContext = MainViewModel.PeakShift;
            Background = Brushes.Transparent;

            // Only the hour matters here; today's date just makes a valid DateTime, and
            // ToShortTimeString shows 0:00 as, for example, "12:00 AM" in en-US or "00:00" in
            // de-DE.
            twelveAM.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, DateTimeKind.Local).ToShortTimeString();
            sixAM.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 6, 0, 0, DateTimeKind.Local).ToShortTimeString();
            twelvePM.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0, DateTimeKind.Local).ToShortTimeString();
            sixPM.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 18, 0, 0, DateTimeKind.Local).ToShortTimeString();
        }
    }
}
