/*
 * Code-behind for a user control that only loads its XAML content. It sets no DataContext, so it
 * uses whatever its parent supplies.
 */
using Torritix.Clarity.Controls;
using Torritix.CommandPowerManager.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for BatteryView.xaml
    /// </summary>
    public partial class BatteryView : UserControl
    {
        public BatteryView()
        {
            this.InitializeComponent();
        }
    }
}
