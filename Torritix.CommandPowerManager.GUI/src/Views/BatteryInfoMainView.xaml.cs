/*
 * Code-behind for a user control that loads its XAML content and binds it to the battery-info view
 * model exposed by MainViewModel.
 */
using Torritix.CommandPowerManager.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for BatteryInfoMainView.xaml
    /// </summary>
    public partial class BatteryInfoMainView : UserControl
    {
        public BatteryInfoMainView()
        {
            this.InitializeComponent();
            this.DataContext = MainViewModel.BatteryInfo;
        }
    }
}
