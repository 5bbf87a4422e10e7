/*
 * Code-behind for a user control that loads its XAML content and sets a transparent background. It
 * assigns no DataContext of its own, so it uses whatever its parent supplies.
 */
using Torritix.Clarity;
using Torritix.Clarity.Controls;
using Torritix.CommandPowerManager.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for BatteryListView.xaml
    /// </summary>
    public partial class BatteryListView : UserControl
    {
        public BatteryListView()
        {
            this.InitializeComponent();

            // This runs after InitializeComponent, so it replaces any background set in the XAML.
            this.Background = Brushes.Transparent;
        }
    }
}
