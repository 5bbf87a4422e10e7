using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// This class control basic rendering of a dialog box to include locking operability 
    /// to the parent window and rendering the parent window opaque when the dialog is active.
    /// </summary>
    [TemplatePart(Name = "PART_ResizeTopEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeTopRightCorner", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeBottomLeftCorner", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeBottomRightCorner", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeBottomEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeLeftEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ContentShade", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeRightEdge", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_ResizeTopLeftCorner", Type = typeof(FrameworkElement))]
    public class Torritix_Window : Window
    {
        private enum ResizeDirectionValue
        {
            Left = 1, // WMSZ_LEFT
            Right,    // WMSZ_RIGHT
            Top,      // WMSZ_TOP
            TopLeft,  // WMSZ_TOPLEFT
            TopRight, // WMSZ_TOPRIGHT
            Bottom,   // WMSZ_BOTTOM
            BottomLeft, // WMSZ_BOTTOMLEFT
            BottomRight, // WMSZ_BOTTOMRIGHT
        }                                                                        

        #region property overrides

        public static readonly DependencyProperty GripBrushProperty =
            DependencyProperty.Register("GripBrush", typeof(System.Windows.Media.Brush), typeof(Torritix_Window), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty AutoShrinkToDisplaySizeProperty =
            DependencyProperty.Register("AutoShrinkToDisplaySize", typeof(bool), typeof(Torritix_Window), new FrameworkPropertyMetadata(true));

        public Brush GripBrush
        {
            get { return (Brush)GetValue(GripBrushProperty); }
            set { SetValue(GripBrushProperty, value); }
        }

        public bool AutoShrinkToDisplaySize
        {
            get { return (bool)GetValue(AutoShrinkToDisplaySizeProperty); }
            set { SetValue(AutoShrinkToDisplaySizeProperty, value); }
        }

        public static readonly DependencyProperty WindowTypeProperty =
            DependencyProperty.Register("WindowType", typeof(TorritixWindowType), typeof(Torritix_Window),
            new FrameworkPropertyMetadata(TorritixWindowType.Standard, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(WindowTypeChanged)));

        public TorritixWindowType WindowType
        {
            get { return (TorritixWindowType)GetValue(WindowTypeProperty); }
            set { SetValue(WindowTypeProperty, value); }
        }

        private static void WindowTypeChanged(DependencyObject instance,
            DependencyPropertyChangedEventArgs args)
        {
            var win = instance as Torritix_Window;
            if (win != null)
            {
                switch (win.WindowType)
                {
                    case TorritixWindowType.Standard:
                        win.Style = System.Windows.Application.Current.TryFindResource("ClarityLightWindow") as Style;
                        break;
                    case TorritixWindowType.Blue:
                        win.Style = System.Windows.Application.Current.TryFindResource("ClarityBlueWindow") as Style;
                        break;
                    default:
                        win.Style = System.Windows.Application.Current.TryFindResource("ClarityLightWindow") as Style;
                        break;
                }
            }
        }
        #endregion

        #region static members

        // dictionary of window stacks on a per windowsStackId basis
        private static Dictionary<string, Stack<Torritix_Window>> __windowStacks = new Dictionary<string, Stack<Torritix_Window>>();

        // default Windows stack/id
        private static Stack<Torritix_Window> __defaultWindowStack = null;

        static Torritix_Window()
        {
            // fix resource look-up
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_Window), new FrameworkPropertyMetadata(typeof(Torritix_Window)));
            // fix Windos 10 tablet bug
            Torritix_Window.ApplyWin10TabletModeDialogBehaviorFix = true;
        }
        #endregion

        #region public members

        public static bool ApplyWin10TabletModeDialogBehaviorFix { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public Torritix_Window()
        {
            this.ShowInTaskbar = true;
            WindowStackId = Guid.NewGuid().ToString();
            this.SizeChanged += new SizeChangedEventHandler(HandleSizeChanged);
            IsClosing = false;
            IsModal = false;
            this.Style = System.Windows.Application.Current.TryFindResource("ClarityLightWindow") as Style;
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(HandleIsVisibleChanged);
        }

        /// <summary>
        /// Window stack id property
        /// </summary>
        public string WindowStackId
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set to indicate if this window is closing
        /// </summary>
        public bool IsClosing
        {
            get;
            protected set;
        }

        /// <summary>
        /// Indicates if this is a modal window
        /// </summary>
        public bool IsModal
        {
            get;
            protected set;
        }

        private void SetupWindowStack()
        {
            if (!String.IsNullOrEmpty(WindowStackId))
            {
                if (_windowStack == null)
                {
                    // check to see if a stack associated with the target ID already exists
                    if (__windowStacks.ContainsKey(WindowStackId))
                    {
                        _windowStack = __windowStacks[WindowStackId];
                    }
                    else
                    {
                        // first one of the stack at this ID so create
                        _windowStack = new Stack<Torritix_Window>();
                        __windowStacks.Add(WindowStackId, _windowStack);
                        // check and see of the default one is null. If so, that means there's not
                        // yet a default windows stack... take this as default
                        if (__defaultWindowStack == null)
                        {
                            __defaultWindowStack = _windowStack;
                        }
                    }
                    _windowStack.Push(this);
                }
            }
        }

        /// <summary>
        /// Closes the window and restores the window chain to its former state. 
        /// </summary>
        public new void Close()
        {
            IsClosing = true;

            // end of a dialog box
            if (!IsModal)
            { 
                if (_windowStack != null)
                {
                    __windowStacks.Remove(WindowStackId);
                }
            }
            // else... it's a modal so shade-up
            else if (_owner != null && _windowStack.Peek() == this)
            {
                _owner.ShadeUp();
                _windowStack.Pop();
            }

            base.Close();
        }

        /// <summary>
        /// Runs on every close, also on one by the title bar or through a Window reference, which does not
        /// pass the Close above: a non-modal window leaves the window stacks and stops being the default.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (!IsModal && _windowStack != null)
            {
                __windowStacks.Remove(WindowStackId);
                if (__defaultWindowStack == _windowStack)
                {
                    __defaultWindowStack = null;
                }
            }

            base.OnClosed(e);
        }

        public new bool? ShowDialog()
        {
            return ShowDialog(String.Empty);
        }

        public bool? ShowDialog(string windowStackId)
        {
            Torritix_Window owner = null;
            if (String.IsNullOrEmpty(windowStackId) && __defaultWindowStack != null)
            {
                owner = __defaultWindowStack.Peek();
            }
            else if (__windowStacks.ContainsKey(windowStackId))
            {
                owner = __windowStacks[windowStackId].Peek();
            }

            return ShowDialog(owner);
        }

        /// <summary>
        /// Show as modal
        /// </summary>
        /// <param name="owner">A Torritix_Window owner</param>
        /// <returns>A bool?</returns>
        public bool? ShowDialog(Torritix_Window owner)
        {
            IsModal = true;

            // if a Torritix_Window was handed down as owner then post-process for the
            // window stack and shade the owner window.
            if (owner != null)
            {
                _owner = owner;
                owner.SetupWindowStack();
                _windowStack = owner._windowStack;
                try
                {
                    var helper = new WindowInteropHelper(this);
                    IntPtr hwndOwner = new WindowInteropHelper(owner).Handle;
                    if (hwndOwner != IntPtr.Zero)
                    {
                        helper.Owner = hwndOwner;
                        // keeps Windows 10 dialogs from aggressively staying on top of other apps.
                        if (Torritix_Window.ApplyWin10TabletModeDialogBehaviorFix)
                        {
                            ShowInTaskbar = false;
                        }
                    }
                }
                catch (Exception)
                {

                }

                owner.ShadeDown();
                _windowStack.Push(this);

                if (WindowStartupLocation == WindowStartupLocation.CenterOwner)
                {
                    try
                    {
                        if (double.IsNaN(Width) || Width >= _owner.ActualWidth)
                        {
                            double normalizedWidth = _owner.ActualWidth - 150;
                            // Validate that this remains within minimum for dialog.
                            if (normalizedWidth >= MinWidth)
                            {
                                Width = normalizedWidth;
                            }
                            else
                            {
                                Width = MinWidth;
                            }
                        }

                        if (double.IsNaN(Height) || Height >= _owner.ActualHeight)
                        {
                            double normalizedHeight = _owner.ActualHeight - 150;
                            // Validate that this remains within minimum for dialog.
                            if (normalizedHeight >= MinHeight)
                            {
                                Height = normalizedHeight;
                            }
                            else
                            {
                                Height = MinHeight;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            bool? result = base.ShowDialog();

            // if modal and owner, then perform unshade and remove from the owner stack
            if (owner != null)
            {
                if (_windowStack != null && _windowStack.Count > 0 && _windowStack.Peek() == this)
                {
                    owner.ShadeUp();
                    _windowStack.Pop();
                }
            }

            return result;
        }

        /// <summary>
        /// OnApplyTemplate:  it's standard stuff - get the template parts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _shade = this.Template.FindName("PART_ContentShade", this) as FrameworkElement;

            //Give the Window boundary app events
            List<FrameworkElement> resizingElements = new List<FrameworkElement>();
            resizingElements.Add(this.Template.FindName("PART_ResizeTopEdge", this) as FrameworkElement);
            resizingElements.Add(this.Template.FindName("PART_ResizeBottomEdge", this) as FrameworkElement);
            resizingElements.Add(this.Template.FindName("PART_ResizeLeftEdge", this) as FrameworkElement);
            resizingElements.Add(this.Template.FindName("PART_ResizeRightEdge", this) as FrameworkElement);
            resizingElements.Add(this.Template.FindName("PART_ResizeTopLeftCorner", this) as FrameworkElement);
            resizingElements.Add(this.Template.FindName("PART_ResizeTopRightCorner", this) as FrameworkElement);
            resizingElements.Add(this.Template.FindName("PART_ResizeBottomLeftCorner", this) as FrameworkElement);
            resizingElements.Add(this.Template.FindName("PART_ResizeBottomRightCorner", this) as FrameworkElement);

            foreach (FrameworkElement element in resizingElements)
            {
                if (element != null)
                {
                    element.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(HandleResizeWindow);
                }
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            _hwnd = new WindowInteropHelper(this).Handle;
            HwndSource.FromHwnd(_hwnd).AddHook(new HwndSourceHook(WndProc));
        }

        // IntPtr to indicate the window handle for hooking windows messages
        private IntPtr _hwnd = IntPtr.Zero;

        // background shade
        private FrameworkElement _shade;

        // mechanism to make this window manual size grip sized based on the size of the operating and the bounds of bound elements.
        // apply the "auto shrink" if enabled.
        private void HandleSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!AutoShrinkToDisplaySize)
            {
                return;
            }

            // If we get the "application on tablet in portrait or landscape mode" scenario or
            // "application with screen resolution exceeding that of native display" resolution, SystemParameters is reporting
            // the VirtualScreen int as being the resolution that the app is runnig on, not the native device.  For this
            // reason we had to add the checks and special case below.
            if (SystemParameters.PrimaryScreenHeight == SystemParameters.VirtualScreenHeight &&
                SystemParameters.PrimaryScreenWidth == SystemParameters.VirtualScreenWidth)
            {
                if (SystemParameters.WorkArea.Width < Width)
                {
                    Width = SystemParameters.WorkArea.Width;
                    Left = SystemParameters.WorkArea.Left;
                }

                if (SystemParameters.WorkArea.Height < Height)
                {
                    Height = SystemParameters.WorkArea.Height;
                    Top = SystemParameters.WorkArea.Top;
                }
            }
            else
            {
                if (SystemParameters.VirtualScreenWidth < Width)
                {
                    Width = SystemParameters.VirtualScreenWidth;
                    Left = SystemParameters.VirtualScreenLeft;
                }

                if (SystemParameters.VirtualScreenHeight < Height)
                {
                    Height = SystemParameters.VirtualScreenHeight;
                    Top = SystemParameters.VirtualScreenTop;
                }
            }
        }

        private void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                if (!IsModal)
                {
                    SetupWindowStack();
                }
            }
        }

        // Window point handler region
        #region Window Point Handler Region
        private void HandleResizeWindow(object sender, System.Windows.Input.MouseButtonEventArgs ea)
        {
            if ((ea.ButtonState == System.Windows.Input.MouseButtonState.Pressed) &&
                (ea.ChangedButton == System.Windows.Input.MouseButton.Left))
            {
                FrameworkElement chrome = sender as FrameworkElement;
                if (chrome != null)
                {
                    switch (chrome.Name)
                    {
                        case "PART_ResizeTopEdge":
                            SendResizeWindowMessage(ResizeDirectionValue.Top);
                            break;

                        case "PART_ResizeBottomEdge":
                            SendResizeWindowMessage(ResizeDirectionValue.Bottom);
                            break;

                        case "PART_ResizeLeftEdge":
                            SendResizeWindowMessage(ResizeDirectionValue.Left);
                            break;

                        case "PART_ResizeRightEdge":
                            SendResizeWindowMessage(ResizeDirectionValue.Right);
                            break;

                        case "PART_ResizeTopLeftCorner":
                            SendResizeWindowMessage(ResizeDirectionValue.TopLeft);
                            break;

                        case "PART_ResizeTopRightCorner":
                            SendResizeWindowMessage(ResizeDirectionValue.TopRight);
                            break;

                        case "PART_ResizeBottomLeftCorner":
                            SendResizeWindowMessage(ResizeDirectionValue.BottomLeft);
                            break;

                        case "PART_ResizeBottomRightCorner":
                            SendResizeWindowMessage(ResizeDirectionValue.BottomRight);
                            break;
                    }
                }
            }
        }

        private void SendResizeWindowMessage(ResizeDirectionValue resizeDirection)
        {
            const uint WM_SYSCOMMAND = 0x0112;
            const int SC_SIZE = 0xF000;
            WinAPI.SendMessage(_hwnd, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)resizeDirection), IntPtr.Zero);
        }
        #endregion

        /// <summary>
        /// Generic, reusable Window Procedure Message handler
        /// </summary>
        /// <param name="hwnd">The hwnd packed with the message</param>
        /// <param name="msg">The WM_ defined message</param>
        /// <param name="wParam">The wparam sent with the message</param>
        /// <param name="lParam">The lparam sent with the message</param>
        /// <param name="handled">Whether handled or not</param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // sanity action checking
            if (hwnd != _hwnd)
            {
                return IntPtr.Zero;
            }

            switch ((WM)msg)
            {
                case WM.GETMINMAXINFO:
                    HandleGetMinMaxInfo(wParam, lParam);
                    handled = false;
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Process Message Handler for GetMinMaxInfo Window Procedure (WndProd) Message
        /// </summary>
        /// <param name="wParam">The wParam sent to WndProc</param>
        /// <param name="lParam">The lParam sent to WndProc</param>
        /// <returns>An IntPtr signifying The return value sent to WndProc</returns>
        private IntPtr HandleGetMinMaxInfo(IntPtr wParam, IntPtr lParam)
        {
            // first things first, marshaling.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Get the hardware monitor nearest to this window
            const uint MONITOR_DEFAULTTONEAREST = 2;
            IntPtr hMonitor = WinAPI.MonitorFromWindow(_hwnd, MONITOR_DEFAULTTONEAREST);

            // Check if we found our monitor
            if (hMonitor != IntPtr.Zero)
            {
                // Set the monitor info structure - we are interested in the working area and the active monitor bounding rectangle
                MONITORINFO monitorInfo = WinAPI.GetMonitorInfo(hMonitor);

                // Initialize some convenience rect objects for the work area and the bounding rect
                RECT workArea = monitorInfo.rcWork, monitorArea = monitorInfo.rcMonitor;
                mmi.ptMaxPosition.x = Math.Abs(workArea.Left - monitorArea.Left);
                mmi.ptMaxPosition.y = Math.Abs(workArea.Top - monitorArea.Top);
                mmi.ptMaxSize.x = Math.Abs(workArea.Right - workArea.Left);
                mmi.ptMaxSize.y = Math.Abs(workArea.Bottom - workArea.Top);
            }

            Marshal.StructureToPtr(mmi, lParam, true);
            return IntPtr.Zero;
        }

        // track the owner of a modal and put this window's opacity down while active
        private Torritix_Window _owner = null;

        // window stack id to track modals per stack
        private Stack<Torritix_Window> _windowStack;

        // methods to shade Torritix_Window instance while this window is active as Modal
        public void ShadeDown()
        {
            if (_shade != null)
            {
                _shade.Visibility = Visibility.Visible;
            }
        }

        public void ShadeUp()
        {
            if (_shade != null)
            {
                _shade.Visibility = Visibility.Collapsed;
            }
        }

        // closeAll method to close all Torritix_Windows
        public static void CloseAll()
        {
            if (__windowStacks.Count == 0)
            {
                return;
            }

            List<string> keys = new List<string>(__windowStacks.Keys);

            foreach (string id in keys)
            {
                Stack<Torritix_Window> windows = __windowStacks[id];
                while (windows.Count > 0)
                {
                    Torritix_Window window = windows.Pop();
                    window.Close();
                }
            }

            // every stack is emptied, so none of them, the default included, can give an owner any more
            __windowStacks.Clear();
            __defaultWindowStack = null;
        }
        #endregion
    }
}
