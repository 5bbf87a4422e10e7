/*
 * Loads the thermal management panel's XAML and binds it to the shared
 * MainViewModel.ThermalManagement instance, so its data and behaviour come from that view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Torritix.Clarity.Controls;
using Torritix.CommandPowerManager.GUI.ViewModels;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for ThermalManagementMainView.xaml
    /// </summary>
    public partial class ThermalManagementMainView : UserControl
    {
        public ThermalManagementMainView()
        {
            InitializeComponent();
            DataContext = MainViewModel.ThermalManagement;
        }
    }
}
