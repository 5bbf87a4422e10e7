/*
 * Code-behind for a user control that builds its content from XAML and then binds it to the
 * advanced-charge view model exposed by MainViewModel.
 */
using Torritix.Clarity;
using Torritix.Clarity.Controls;
using Torritix.CommandPowerManager.GUI.Controls;
using Torritix.CommandPowerManager.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for AdvancedChargeMainView.xaml
    /// </summary>
    public partial class AdvancedChargeMainView : UserControl
    {
        public AdvancedChargeMainView()
        {
            this.InitializeComponent();
            // Assigned after InitializeComponent, so the bindings declared in XAML resolve against
            // this model.
            this.DataContext = MainViewModel.AdvancedCharge;
        }
    }
}
