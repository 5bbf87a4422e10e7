using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Automation.Peers;

namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// Used for the window command bindings
    /// </summary>
    public static class WindowCommands
    {
        /// <summary>
        /// Close window command
        /// </summary>
        public static readonly RoutedCommand CloseCommand = new RoutedCommand();

        /// <summary>
        /// Minimize window command
        /// </summary>
        public static readonly RoutedCommand MinimizeCommand = new RoutedCommand();

        /// <summary>
        /// Maximize window command
        /// </summary>
        public static readonly RoutedCommand MaximizeCommand = new RoutedCommand();
    }

    /// <summary>
    /// The control used as the draggable header for a <see cref="Torritix_Window"/>.
    /// </summary>
    public class Torritix_WindowHeader : ContentControl
    {
        /// <summary>
        /// Identifies the Icon dependency property.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(UIElement), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the icon on the header
        /// </summary>
        public UIElement Icon
        {
            get { return (UIElement)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Identifies the TitleSeparator dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleSeparatorProperty =
            DependencyProperty.Register("TitleSeparator", typeof(UIElement), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the separator between the icon and the title.
        /// </summary>
        public UIElement TitleSeparator
        {
            get { return (UIElement)GetValue(TitleSeparatorProperty); }
            set { SetValue(TitleSeparatorProperty, value); }
        }

        /// <summary>
        /// Identifies the Title dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Get/set the header title.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Identifies the SecondaryText dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryTextProperty =
            DependencyProperty.Register("SecondaryText", typeof(string), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Get/set the secondary text.
        /// </summary>
        public string SecondaryText
        {
            get { return (string)GetValue(SecondaryTextProperty); }
            set { SetValue(SecondaryTextProperty, value); }
        }

        /// <summary>
        /// Identifies the ControlsSeparator dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlsSeparatorProperty =
            DependencyProperty.Register("ControlsSeparator", typeof(UIElement), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the separator between the title and the window controls.
        /// </summary>
        public UIElement ControlsSeparator
        {
            get { return (UIElement)GetValue(ControlsSeparatorProperty); }
            set { SetValue(ControlsSeparatorProperty, value); }
        }

        /// <summary>
        /// Identifies the ControlsForeground dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlsForegroundProperty =
            DependencyProperty.Register("ControlsForeground", typeof(Brush), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the foreground color for the window controls.
        /// </summary>
        public Brush ControlsForeground
        {
            get { return (Brush)GetValue(ControlsForegroundProperty); }
            set { SetValue(ControlsForegroundProperty, value); }
        }

        /// <summary>
        /// Identifies the ControlsBackground dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlsBackgroundProperty =
            DependencyProperty.Register("ControlsBackground", typeof(Brush), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the background color for the window controls.
        /// </summary>
        public Brush ControlsBackground
        {
            get { return (Brush)GetValue(ControlsBackgroundProperty); }
            set { SetValue(ControlsBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the ControlsHoverForeground dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlsHoverForegroundProperty =
            DependencyProperty.Register("ControlsHoverForeground", typeof(Brush), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the foreground color for the window controls when it is hovered over by the mouse.
        /// </summary>
        public Brush ControlsHoverForeground
        {
            get { return (Brush)GetValue(ControlsHoverForegroundProperty); }
            set { SetValue(ControlsHoverForegroundProperty, value); }
        }

        /// <summary>
        /// Identifies the ControlsHoverBackground dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlsHoverBackgroundProperty =
            DependencyProperty.Register("ControlsHoverBackground", typeof(Brush), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the background color for the window controls when it is hovered over by the mouse.
        /// </summary>
        public Brush ControlsHoverBackground
        {
            get { return (Brush)GetValue(ControlsHoverBackgroundProperty); }
            set { SetValue(ControlsHoverBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the ControlsPressForeground dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlsPressForegroundProperty =
            DependencyProperty.Register("ControlsPressForeground", typeof(Brush), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the foreground color for the window controls when it is pressed down.
        /// </summary>
        public Brush ControlsPressForeground
        {
            get { return (Brush)GetValue(ControlsPressForegroundProperty); }
            set { SetValue(ControlsPressForegroundProperty, value); }
        }

        /// <summary>
        /// Identifies the ControlsPressBackground dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlsPressBackgroundProperty =
            DependencyProperty.Register("ControlsPressBackground", typeof(Brush), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the background color for the window controls when it is pressed down.
        /// </summary>
        public Brush ControlsPressBackground
        {
            get { return (Brush)GetValue(ControlsPressBackgroundProperty); }
            set { SetValue(ControlsPressBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the ControlsFocusVisualStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty ControlsFocusVisualStyleProperty =
            DependencyProperty.Register("ControlsFocusVisualStyle", typeof(Style), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Get/set the FocusVisualStyle for the window controls.
        /// </summary>
        public Style ControlsFocusVisualStyle
        {
            get { return (Style)GetValue(ControlsFocusVisualStyleProperty); }
            set { SetValue(ControlsFocusVisualStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the HasMaximize dependency property.
        /// </summary>
        public static readonly DependencyProperty HasMaximizeProperty =
            DependencyProperty.Register("HasMaximize", typeof(bool), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Get/set whether the header has the maximize button.
        /// </summary>
        public bool HasMaximize
        {
            get { return (bool)GetValue(HasMaximizeProperty); }
            set { SetValue(HasMaximizeProperty, value); }
        }

        /// <summary>
        /// Identifies the MaximizeTooltip dependency property.
        /// </summary>
        public static readonly DependencyProperty MaximizeTooltipProperty =
            DependencyProperty.Register("MaximizeTooltip", typeof(string), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Get/set the maximize button's tooltip text.
        /// </summary>
        public string MaximizeTooltip
        {
            get { return (string)GetValue(MaximizeTooltipProperty); }
            set { SetValue(MaximizeTooltipProperty, value); }
        }

        /// <summary>
        /// Identifies the RestoreTooltip dependency property.
        /// </summary>
        public static readonly DependencyProperty RestoreTooltipProperty =
            DependencyProperty.Register("RestoreTooltip", typeof(string), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Get/set the restore down button's tooltip text.
        /// </summary>
        public string RestoreTooltip
        {
            get { return (string)GetValue(RestoreTooltipProperty); }
            set { SetValue(RestoreTooltipProperty, value); }
        }

        /// <summary>
        /// Identifies the IsMaximizeEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMaximizeEnabledProperty =
            DependencyProperty.Register("IsMaximizeEnabled", typeof(bool), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(true, OnIsEnabledChanged));

        /// <summary>
        /// Get/set whether the maximize/restore button is enabled.
        /// </summary>
        public bool IsMaximizeEnabled
        {
            get { return (bool)GetValue(IsMaximizeEnabledProperty); }
            set { SetValue(IsMaximizeEnabledProperty, value); }
        }

        /// <summary>
        /// Identifies the HasMinimize dependency property.
        /// </summary>
        public static readonly DependencyProperty HasMinimizeProperty =
            DependencyProperty.Register("HasMinimize", typeof(bool), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Get/set whether the header has the minimize button.
        /// </summary>
        public bool HasMinimize
        {
            get { return (bool)GetValue(HasMinimizeProperty); }
            set { SetValue(HasMinimizeProperty, value); }
        }

        /// <summary>
        /// Identifies the MinimizeTooltip dependency property.
        /// </summary>
        public static readonly DependencyProperty MinimizeTooltipProperty =
            DependencyProperty.Register("MinimizeTooltip", typeof(string), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Get/set the minimize button's tooltip text.
        /// </summary>
        public string MinimizeTooltip
        {
            get { return (string)GetValue(MinimizeTooltipProperty); }
            set { SetValue(MinimizeTooltipProperty, value); }
        }

        /// <summary>
        /// Identifies the IsMinimizeEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMinimizeEnabledProperty =
            DependencyProperty.Register("IsMinimizeEnabled", typeof(bool), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(true, OnIsEnabledChanged));

        /// <summary>
        /// Get/set whether the minimize button is enabled.
        /// </summary>
        public bool IsMinimizeEnabled
        {
            get { return (bool)GetValue(IsMinimizeEnabledProperty); }
            set { SetValue(IsMinimizeEnabledProperty, value); }
        }

        /// <summary>
        /// Identifies the HasHelp dependency property.
        /// </summary>
        public static readonly DependencyProperty HasHelpProperty =
            DependencyProperty.Register("HasHelp", typeof(bool), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Get/set whether the header has the help button.
        /// </summary>
        public bool HasHelp
        {
            get { return (bool)GetValue(HasHelpProperty); }
            set { SetValue(HasHelpProperty, value); }
        }

        /// <summary>
        /// Identifies the HelpTooltip dependency property.
        /// </summary>
        public static readonly DependencyProperty HelpTooltipProperty =
            DependencyProperty.Register("HelpTooltip", typeof(string), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Get/set the help button's tooltip text.
        /// </summary>
        public string HelpTooltip
        {
            get { return (string)GetValue(HelpTooltipProperty); }
            set { SetValue(HelpTooltipProperty, value); }
        }

        /// <summary>
        /// Identifies the HasSettings dependency property.
        /// </summary>
        public static readonly DependencyProperty HasSettingsProperty =
            DependencyProperty.Register("HasSettings", typeof(bool), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Get/set whether the header has the settings button.
        /// </summary>
        public bool HasSettings
        {
            get { return (bool)GetValue(HasSettingsProperty); }
            set { SetValue(HasSettingsProperty, value); }
        }

        /// <summary>
        /// Identifies the SettingsTooltip dependency property.
        /// </summary>
        public static readonly DependencyProperty SettingsTooltipProperty =
            DependencyProperty.Register("SettingsTooltip", typeof(string), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Get/set the settings button's tooltip text.
        /// </summary>
        public string SettingsTooltip
        {
            get { return (string)GetValue(SettingsTooltipProperty); }
            set { SetValue(SettingsTooltipProperty, value); }
        }

        /// <summary>
        /// Identifies the HasClose dependency property.
        /// </summary>
        public static readonly DependencyProperty HasCloseProperty =
            DependencyProperty.Register("HasClose", typeof(bool), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Get/set whether the header has the close button.
        /// </summary>
        public bool HasClose
        {
            get { return (bool)GetValue(HasCloseProperty); }
            set { SetValue(HasCloseProperty, value); }
        }

        /// <summary>
        /// Identifies the CloseTooltip dependency property.
        /// </summary>
        public static readonly DependencyProperty CloseTooltipProperty =
            DependencyProperty.Register("CloseTooltip", typeof(string), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(""));

        /// <summary>
        /// Get/set the close button's tooltip text.
        /// </summary>
        public string CloseTooltip
        {
            get { return (string)GetValue(CloseTooltipProperty); }
            set { SetValue(CloseTooltipProperty, value); }
        }

        /// <summary>
        /// Identifies the IsCloseEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IsCloseEnabledProperty =
            DependencyProperty.Register("IsCloseEnabled", typeof(bool), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(true, OnIsEnabledChanged));

        /// <summary>
        /// Get/set whether the close button is enabled.
        /// </summary>
        public bool IsCloseEnabled
        {
            get { return (bool)GetValue(IsCloseEnabledProperty); }
            set { SetValue(IsCloseEnabledProperty, value); }
        }

        /// <summary>
        /// Identifies the WindowHeaderType dependency property.
        /// </summary>
        public static readonly DependencyProperty WindowHeaderTypeProperty =
            DependencyProperty.Register("WindowHeaderType", typeof(TorritixWindowHeaderType), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(TorritixWindowHeaderType.Light, FrameworkPropertyMetadataOptions.AffectsRender, OnWindowHeaderTypeChanged));

        /// <summary>
        /// Get/set the Window Header Type
        /// </summary>
        public TorritixWindowHeaderType WindowHeaderType
        {
            get { return (TorritixWindowHeaderType)GetValue(WindowHeaderTypeProperty); }
            set { SetValue(WindowHeaderTypeProperty, value); }
        }

        /// <summary>
        /// Handles when the Window Header type property changes.
        /// </summary>
        /// <param name="instance">Caller.</param>
        /// <param name="args">Args.</param>
        private static void OnWindowHeaderTypeChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
        {
            Torritix_WindowHeader header = instance as Torritix_WindowHeader;
            if (header != null)
            {
                switch (header.WindowHeaderType)
                {
                    case TorritixWindowHeaderType.Dark:
                        header.Style = Application.Current.TryFindResource("ClarityDarkWindowHeader") as Style;
                        break;
                    case TorritixWindowHeaderType.Blue:
                        header.Style = Application.Current.TryFindResource("ClarityBlueWindowHeader") as Style;
                        break;
                    default: // light
                        header.Style = Application.Current.TryFindResource("ClarityLightWindowHeader") as Style;
                        break;
                }
            }
        }

        /// <summary>
        /// Used to update CommandManager when IsEnabledProperty changes
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Dependency property changed event args.</param>
        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }

        #region HelpButton

        /// <summary>
        /// Identifies the HelpButtonCommand dependency property.
        /// </summary>
        public static readonly DependencyProperty HelpButtonCommandProperty =
            DependencyProperty.Register("HelpButtonCommand", typeof(ICommand), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the command to invoke when help button is clicked
        /// </summary>
        public ICommand HelpButtonCommand
        {
            get { return (ICommand)GetValue(HelpButtonCommandProperty); }
            set { SetValue(HelpButtonCommandProperty, value); }
        }

        /// <summary>
        /// Identifies the HelpButtonCommandParameter dependency property.
        /// </summary>
        public static readonly DependencyProperty HelpButtonCommandParameterProperty =
            DependencyProperty.Register("HelpButtonCommandParameter", typeof(object), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the parameter to use when executing the command
        /// </summary>
        public object HelpButtonCommandParameter
        {
            get { return GetValue(HelpButtonCommandParameterProperty); }
            set { SetValue(HelpButtonCommandParameterProperty, value); }
        }

        #endregion

        #region SettingsButton

        /// <summary>
        /// Identifies the SettingsButtonCommand dependency property.
        /// </summary>
        public static readonly DependencyProperty SettingsButtonCommandProperty =
            DependencyProperty.Register("SettingsButtonCommand", typeof(ICommand), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the command to invoke when settings is clicked
        /// </summary>
        public ICommand SettingsButtonCommand
        {
            get { return (ICommand)GetValue(SettingsButtonCommandProperty); }
            set { SetValue(SettingsButtonCommandProperty, value); }
        }

        /// <summary>
        /// Identifies the SettingsButtonCommandParameter dependency property.
        /// </summary>
        public static readonly DependencyProperty SettingsButtonCommandParameterProperty =
            DependencyProperty.Register("SettingsButtonCommandParameter", typeof(object), typeof(Torritix_WindowHeader),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the parameter to use when executing the command
        /// </summary>
        public object SettingsButtonCommandParameter
        {
            get { return GetValue(SettingsButtonCommandParameterProperty); }
            set { SetValue(SettingsButtonCommandParameterProperty, value); }
        }

        #endregion

        #region Close Event

        /// <summary>
        /// CloseClick identifies the routed event ClickEvent.
        /// </summary>
        public static readonly RoutedEvent CloseClickEvent = EventManager.RegisterRoutedEvent(
            "CloseClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Torritix_WindowHeader)
        );

        /// <summary>
        /// Add a CloseClickEvent handler to a dependancy object.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void AddCloseClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement uie = d as UIElement;
            if (uie != null)
            {
                uie.AddHandler(CloseClickEvent, handler);
            }
        }

        /// <summary>
        /// Remove a CloseClickEvent handler from a dependancy object.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="handler"></param>
        public static void RemoveCloseClickHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement uie = d as UIElement;
            if (uie != null)
            {
                uie.RemoveHandler(CloseClickEvent, handler);
            }
        }

        /// <summary>
        /// Occurs when close button is clicked
        /// </summary>
        public event RoutedEventHandler CloseClick
        {
            add { AddHandler(CloseClickEvent, value); }
            remove { RemoveHandler(CloseClickEvent, value); }
        }

        #endregion

        /// <summary>
        /// Window header constructor.
        /// </summary>
        public Torritix_WindowHeader()
        {
            MouseMove += new MouseEventHandler(Header_MouseMove);
            MouseDoubleClick += new MouseButtonEventHandler(Header_MouseDoubleClick);
            Loaded += new RoutedEventHandler(Torritix_WindowHeader_Loaded);

            CommandBindings.Add(new CommandBinding(WindowCommands.CloseCommand, Close_Executed, Close_CanExecute));
            CommandBindings.Add(new CommandBinding(WindowCommands.MinimizeCommand, Min_Executed, Min_CanExecute));
            CommandBindings.Add(new CommandBinding(WindowCommands.MaximizeCommand, Max_Executed, Max_CanExecute));
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new NoOffscreenChildrenAutomationPeer(this);
        }

        /// <summary>
        /// Handle when the header is double clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void Header_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (HasMaximize && IsMaximizeEnabled)
            {
                DoMaximizeRestoreWindow();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Reference to window that the header belongs to.
        /// </summary>
        private Torritix_Window _window;

        /// <summary>
        /// Get handle of window that this header belongs to.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void Torritix_WindowHeader_Loaded(object sender, RoutedEventArgs e)
        {
            _window = Window.GetWindow(this) as Torritix_Window;
        }

        /// <summary>
        /// Handle when the header is dragged.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _window != null)
            {
                if (_window.WindowState == WindowState.Maximized)
                {
                    // Set the top position of the window
                    _window.Top = 0;
                    _window.WindowState = WindowState.Normal;
                }

                _window.DragMove();
            }
        }

        /// <summary>
        /// Handle execute of close command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Command event args.</param>
        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RoutedEventArgs newEvent = new RoutedEventArgs(Torritix_WindowHeader.CloseClickEvent, this);
            RaiseEvent(newEvent);

            // If the Handled property is false, then no one has processed the click event. 
            // We'll assume that means its safe for us to close since we're trying to close, right?
            if (!newEvent.Handled && _window != null)
            {
                _window.Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handle when a CanExecute is requested for a close command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Can execute event arguments.</param>
        private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsCloseEnabled;
        }

        /// <summary>
        /// Handle execute of minimize command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Command event args.</param>
        private void Min_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (_window != null)
            {
                _window.WindowState = WindowState.Minimized;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handle when a CanExecute is requested for the minimize command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Can execute event arguments.</param>
        private void Min_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsMinimizeEnabled;
        }

        /// <summary>
        /// Handle execute of maxmize/restore command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Command event args.</param>
        private void Max_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DoMaximizeRestoreWindow();
            e.Handled = true;
        }

        /// <summary>
        /// Handle when a CanExecute is requested for the maxmize/restore command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Can execute event arguments.</param>
        private void Max_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsMaximizeEnabled;
        }

        private void DoMaximizeRestoreWindow()
        {
            if (_window != null)
            {
                if (_window.WindowState == WindowState.Maximized)
                {
                    _window.WindowState = WindowState.Normal;
                }
                else
                {
                    _window.WindowState = WindowState.Maximized;
                }
            }
        }
    }
}
