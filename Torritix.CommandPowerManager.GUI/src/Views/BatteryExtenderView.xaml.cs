/*
 * Code-behind for a user control that loads its XAML content and binds it to the battery-extender
 * view model exposed by MainViewModel.
 */
using Torritix.CommandPowerManager.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for BatteryExtenderView.xaml
    /// </summary>
    public partial class BatteryExtenderView : UserControl
    {
        public BatteryExtenderView()
        {
            this.InitializeComponent();
            this.DataContext = MainViewModel.BatteryExtender;
        }
    }
}
