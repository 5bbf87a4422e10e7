/*
 * Code-behind for a window bound to the advanced-charge view model that fills four text elements
 * with midnight, 6 AM, noon and 6 PM of today, each written in the user's short time format.
 */
using Torritix.Clarity.Controls;
using Torritix.CommandPowerManager.GUI.ViewModels;
using System;
using System.Windows;

namespace Torritix.CommandPowerManager.GUI.Views
{
    public partial class AdvancedChargeTimeSettingsView : Torritix_Window
    {
        public AdvancedChargeTimeSettingsView()
        {
            this.InitializeComponent();

            this.DataContext = MainViewModel.AdvancedCharge;

            // Each label takes today's date at a fixed hour and formats it with ToShortTimeString,
            // so the text follows the current culture: hour 0 shows as 12:00 AM under en-US and as
            // 00:00 under a 24-hour culture.
            this.twelveAM.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, DateTimeKind.Local).ToShortTimeString();
            this.sixAM.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 6, 0, 0, DateTimeKind.Local).ToShortTimeString();
            this.twelvePM.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0, DateTimeKind.Local).ToShortTimeString();
            this.sixPM.Text = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 18, 0, 0, DateTimeKind.Local).ToShortTimeString();
        }
    }
}
