using System.Windows;
using  Torritix.CommandPowerManager.Common;

namespace Torritix.CommandPowerManager 
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
