/*
 * Code-behind for a user control that loads its XAML content and binds it to the alerts view model
 * exposed by MainViewModel.
 */
using Torritix.CommandPowerManager.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for AlertsView.xaml
    /// </summary>
    public partial class AlertsView : UserControl
    {
        public AlertsView()
        {
            this.InitializeComponent();
            this.DataContext = MainViewModel.Alerts;
        }
    }
}
