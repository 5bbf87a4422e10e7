/*
 * Loads the window's XAML-defined content, gives it a window stack identifier, and attaches a
 * fresh MainViewModel as the data source for its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Torritix.CommandPowerManager.GUI.ViewModels;

namespace Torritix.CommandPowerManager.GUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Torritix.Clarity.Controls.Torritix_Window
    {
        #region Constructors
        /// <summary>
        /// Initializes MainWindow object.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            WindowStackId = "MainWindow";

            // Each MainWindow constructed gets its own MainViewModel instance; none is shared
            // between windows.
            DataContext = new MainViewModel();
        }
        #endregion
    }
}
