/*
 * Shows a topmost popup with one text message near the taskbar and closes it after a timeout.
 * Popup shows the window transparent, places it from the taskbar edge the Windows shell reports,
 * and starts a dispatcher timer; the XAML then fades opacity to 1 on load. When BELinkVisibility
 * is true, the XAML shows a button bound to TurnOffBECommand and a mouse click closes the window.
 * Each close the user starts also reports to the handler given to the constructor, and that report
 * is queued to run after the window has closed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Torritix.Clarity.MVVM;
using Torritix.Clarity.Controls;

namespace Torritix.CommandPowerManager.BatteryExtender.Util.Controls
{
    /// <summary>
    /// Displays a popup alert message in the lower-right corner of the screen.
    /// Handles its own window placement and size.
    /// </summary>
    public partial class TrayAlert : Torritix_Window
    {
        /// <summary>
        /// Auto-close delay in milliseconds, 30000 unless changed; Popup reads it only once, when
        /// it starts its timer.
        /// </summary>
        public int TimeoutMS { get; set; }

        #region Dependency Properties

        /// <summary>
        /// Backs the TextBlock text in the XAML; AffectsRender asks for a redraw when the text
        /// changes.
        /// </summary>
        public static readonly DependencyProperty AlertTextProperty = DependencyProperty.Register(
            "AlertText", typeof(string), typeof(TrayAlert),
            new FrameworkPropertyMetadata(""
                ,FrameworkPropertyMetadataOptions.AffectsRender));

        public string AlertText
        {
            get { return (string)GetValue(AlertTextProperty); }
            set { SetValue(AlertTextProperty, value); }
        }
        
        /// <summary>
        /// Registered under the name BELinkVisibility, which the XAML binds to. True shows the
        /// turn-off button and lets a click close the window; false collapses the button through
        /// BooleanToVisibilityConverter.
        /// </summary>
        public static readonly DependencyProperty BELinkVisibilityProperty = DependencyProperty.Register(
            "BELinkVisibility", typeof(bool), typeof(TrayAlert),
            new FrameworkPropertyMetadata(false));

        public bool BELinkVisibility
        {
            get { return (bool)GetValue(BELinkVisibilityProperty); }
            set { SetValue(BELinkVisibilityProperty, value); }
        }

        #endregion Dependency Properties

        public TrayAlert(EventHandler<TaskTrayEventArgs> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler cannot be null");

            InitializeComponent();

            this.WindowStackId = string.Empty;
            TimeoutMS = 30000;
            _handler = handler;
        }

        // open the popup window for a given amount of time
        public void Popup()
        {
            // Starts transparent so the Loaded fade-in decides when it becomes visible.
            // PositionWindow runs after Show so that it can use the laid-out ActualWidth and
            // ActualHeight of the SizeToContent window.
            Opacity = 0;
            Show();
            // Each Popup call makes its own timer; the tick stops it first so that Close runs only
            // once.
            var autoCloseTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(TimeoutMS)
            };
            autoCloseTimer.Tick += (s, e) =>
            {
                autoCloseTimer.Stop();
                Close();
            };
            autoCloseTimer.Start();
            PositionWindow();
        }

        #region Taskbar Position Handling

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("shell32.dll")]
        private static extern uint SHAppBarMessage(uint dwMessage, ref TaskbarInfo data);

        // position the window in the bottom right corner of the screen
        // snaps to the taskbar if the taskbar is in the way
        private void PositionWindow(bool useActual = true)
        {
            // useActual defaults to true, so the measured size is used; Popup never passes false.
            var width = useActual ? ActualWidth : Width;
            var height = useActual ? ActualHeight : Height;
            // Throws when the taskbar cannot be found or queried; the exception leaves Popup after
            // the window is already shown.
            var taskbarInfo = GetPositionInfo(ABN_CLASSNAME, null);
            var taskbarEdge = (Edge)taskbarInfo.uEdge;
            // WorkArea already leaves out the taskbar, so a 5-unit inset inside it keeps the popup
            // clear of it. Example: with a work area right of 1920, bottom of 1040 and a size of
            // 300x80, a bottom taskbar gives Left 1615 and Top 955.
            switch (taskbarEdge)
            {
                case Edge.Top:
                    {
                        Top = SystemParameters.WorkArea.Top + 5;
                        Left = SystemParameters.WorkArea.Right - width - 5;
                    }
                    break;
                case Edge.Left:
                    {
                        Top = SystemParameters.WorkArea.Bottom - height - 5;
                        Left = SystemParameters.WorkArea.Left + 5;
                    }
                    break;
                case Edge.Right:
                // Right, bottom and any other edge value all use the bottom-right corner.
                case Edge.Bottom:
                default:
                    {
                        Top = SystemParameters.WorkArea.Bottom - height - 5;
                        Left = SystemParameters.WorkArea.Right - width - 5;
                    }
                    break;
            }
        }

        // handles getting the taskbar data
        //
        // Sample for strClassName: "Shell_TrayWnd"
        // http://msdn.microsoft.com/en-us/library/aa472390.aspx
        // http://msdn.microsoft.com/en-us/library/windows/desktop/cc144177.aspx
        //
        private static TaskbarInfo GetPositionInfo(string strClassName, string strWindowName)
        {
            TaskbarInfo info = new TaskbarInfo();
            // SHAppBarMessage needs cbSize set to the marshalled struct size before it fills in
            // the rest.
            info.cbSize = (uint)Marshal.SizeOf(info.GetType());
            IntPtr taskbarHandle = FindWindow(strClassName, strWindowName);
            if (taskbarHandle != IntPtr.Zero)
            {
                uint result = SHAppBarMessage(ABM_GETTASKBARPOS, ref info);

                // ABM_GETTASKBARPOS returns 1 on success, so any other value is treated as
                // failure.
                if (result != 1)
                {
                    throw new Exception("Failed to communicate with the given Taskbar");
                }
            }
            else
            {
                throw new Exception("Failed to find an Taskbar that matched the given criteria");
            }
            return info;
        }

        // the enumeration values for Edge (from the taskbar win32 message codes)
        private enum Edge { Undefined = -1, Left, Top, Right, Bottom }

        // the RECT datatype from the taskbar win32 library
        private struct RECT
        {
            public readonly int left;
            public readonly int top;
            public readonly int right;
            public readonly int bottom;
        }

        // the TASKBARDATA datatype from the taskbar win32 library
        private struct TaskbarInfo
        {
            /// <summary>
            /// Field order follows the Win32 APPBARDATA layout, which the P/Invoke fills in place;
            /// reordering the fields would break the marshalling.
            /// </summary>
            public uint cbSize;
            public readonly IntPtr hWnd;
            public readonly uint uCallbackMessage;
            public readonly uint uEdge;
            public readonly RECT rc;
            public readonly int lParam;
        }

        /// <summary>
        /// Shell message that asks for the taskbar's edge and rectangle.
        /// </summary>
        private const int ABM_GETTASKBARPOS = 5;
        /// <summary>
        /// Window class name of the main taskbar, passed to FindWindow.
        /// </summary>
        private const string ABN_CLASSNAME = "Shell_TrayWnd";

        #endregion Taskbar Position Handling

        #region Command Handling

        private DelegateCommand _turnOffBECmd;
        /// <summary>
        /// Created on the first read and reused afterwards; the XAML button binds to it.
        /// </summary>
        public ICommand TurnOffBECommand
        {
            get
            {
                if (_turnOffBECmd == null)
                {
                    _turnOffBECmd = new DelegateCommand(TurnOffBatteryExtender);
                }
                return _turnOffBECmd;
            }
        }

        /// <summary>
        /// Ignores the provider result and closes the popup either way.
        /// </summary>
        private void TurnOffBatteryExtender()
        {
            Commands.TurnOffBEInProvider();
            DoClose();
        }

        private DelegateCommand _closeCmd;
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCmd == null)
                {
                    _closeCmd = new DelegateCommand(() => { DoClose(); });
                }
                return _closeCmd;
            }
        }

        private void DoClose()
        {
            // Queues the AlertClose report at idle priority, so the handler runs after the Close
            // below has finished.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                _handler(this, new TaskTrayEventArgs(TaskTrayEventType.AlertClose));
            }));

            Close();
        }

        /// <summary>
        /// Never null after construction; both the close path and the click path call it.
        /// </summary>
        private readonly EventHandler<TaskTrayEventArgs> _handler;

        private void AlertWindowClicked(object sender, MouseButtonEventArgs e)
        {
            // A click closes the popup only when the turn-off button is shown; the plain notice
            // ignores clicks and waits for its timer.
            if (BELinkVisibility)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    _handler(this, new TaskTrayEventArgs(TaskTrayEventType.AlertClicked));
                }));

                Close();
            }
        }

        #endregion Command Handling
    }
}
