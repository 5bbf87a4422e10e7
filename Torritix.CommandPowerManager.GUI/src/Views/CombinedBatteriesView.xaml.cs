/*
 * Code-behind for a user control that only loads its XAML content. It takes its DataContext from
 * whatever element hosts it.
 */
using Torritix.CommandPowerManager.GUI.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Torritix.CommandPowerManager.GUI.Views
{
    /// <summary>
    /// Interaction logic for CombinedBatteriesView.xaml
    /// </summary>
    public partial class CombinedBatteriesView : UserControl
    {
        public CombinedBatteriesView()
        {
            this.InitializeComponent();
        }
    }
}
