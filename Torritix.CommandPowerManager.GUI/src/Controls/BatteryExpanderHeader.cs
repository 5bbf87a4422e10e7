/*
 * Code-behind for a XAML user control whose constructor only loads its markup through
 * InitializeComponent and adds no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Torritix.CommandPowerManager.GUI.Controls
{
    /// <summary>
    /// Interaction logic for BatteryExpanderHeader.xaml
    /// </summary>
    public partial class BatteryExpanderHeader : UserControl
    {
        public BatteryExpanderHeader()
        {
            InitializeComponent();
        }
    }
}
