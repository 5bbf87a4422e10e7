using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Torritix.CommandPowerManager.Utilities;

namespace Torritix.CommandPowerManager.Alerts.UserMessage.Controls
{
    /// <summary>
    /// The alert message box's window's code behind.
    /// </summary>
    /// 
    /// The "AlertBox.xaml.cs" file is the code behind for the "AlertBox.xaml".
    /// 
    /// Shows the dynamic message base on the window:
    /// * inputs parameters (i.e. Message, DoNotDisplayAgainOptions)
    /// * time set to auto-dismiss
    /// * the button's user clicks
    ///
    public partial class AlertBox : Clarity.Controls.Torritix_Window
    {
        #region Fields, Properties

        // AlertBoxResult type is created to learn what was the user click.
        private AlertBoxResult _result;

        // Result (AND WITH) DialogResult are the same thing - except that ChildProcess cares about DialogResult
        public AlertBoxResult Result
        {
            get { return _result; }
            private set
            {
                _result = value;
                if (_result == AlertBoxResult.Ok || _result == AlertBoxResult.OkDoNotShowAgain)
                {
                    DialogResult = true;
                }

                if (_result == AlertBoxResult.Cancel)
                {
                    DialogResult = false;
                }
            }
        }

        // http://msdn.microsoft.com/en-us/library/ms771286.aspx
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
                                                                          name : "Message",
                                                                          propertyType : typeof(string),
                                                                          ownerType : typeof(AlertBox),
                                                                          typeMetadata : new FrameworkPropertyMetadata(defaultValue : string.Empty,
                                                                                                                       flags : FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender)
                                                                          );

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        // metadata: http://msdn.microsoft.com/en-us/library/ms753191.aspx
        // Nullable bools have three possible values - True, False, Null.

        public static readonly DependencyProperty DoNotDisplayAgainProperty = DependencyProperty.Register(
                                                                                  name : "DoNotDisplayAgain",
                                                                                  propertyType : typeof(bool?),
                                                                                  ownerType : typeof(AlertBox),
                                                                                  typeMetadata : new FrameworkPropertyMetadata(defaultValue : false)
                                                                                  );

        public bool? DoNotDisplayAgain
        {
            get { return (bool?)GetValue(DoNotDisplayAgainProperty); }
            set { SetValue(DoNotDisplayAgainProperty, value); }
        }

        // http://msdn.microsoft.com/en-us/library/system.windows.visibility.aspx
        // The alert box has a "Do not show again" CheckBox, but the visibility of the CheckBox
        // is decided depending on the value this DependencyProperty.

        public static readonly DependencyProperty DoNotDisplayAgainVisibilityProperty = DependencyProperty.Register(
                                                                                            name : "DoNotDisplayAgainVisibility",
                                                                                            propertyType : typeof(Visibility),
                                                                                            ownerType : typeof(AlertBox),
                                                                                            typeMetadata : new FrameworkPropertyMetadata(defaultValue : Visibility.Visible,
                                                                                                                                         flags : FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsRender)
                                                                                            );

        public Visibility DoNotDisplayAgainVisibility
        {
            get { return (Visibility)GetValue(DoNotDisplayAgainVisibilityProperty); }
            set { SetValue(DoNotDisplayAgainVisibilityProperty, value); }
        }

        public static readonly DependencyProperty MoreInformationUrlProperty = DependencyProperty.Register(
            name: "MoreInformationUrl",
            propertyType: typeof(string),
            ownerType: typeof(AlertBox),
            typeMetadata: new FrameworkPropertyMetadata(defaultValue: string.Empty,
                                                        flags: FrameworkPropertyMetadataOptions
                                                                   .AffectsMeasure
                                                               | FrameworkPropertyMetadataOptions
                                                                     .AffectsRender)
            );

        public string MoreInformationUrl
        {
            get { return (string)GetValue(MoreInformationUrlProperty); }
            set { SetValue(MoreInformationUrlProperty, value); }
        }

        // http://msdn.microsoft.com/en-us/library/system.timespan.fromseconds.aspx
        // Timer interval is in "seconds mode".
        private readonly DispatcherTimer _autoDismissTimer = new DispatcherTimer(DispatcherPriority.Send);

        #endregion

        public AlertBox()
        {
            InitializeComponent();
            OkButton.Click += Ok_Click;
            MoreInfo.Click += MoreInfo_Click;
            _autoDismissTimer.Tick += AutoDismissTimer_Tick;
        }

        /// <summary>
        /// Shows the alert box and waits for the user's answer.
        /// </summary>
        /// <param name="message">The message that you want to display to the end user.</param>
        /// <param name="doNotDisplayAgainOption">The default value is true. Hide "Do not show again" check box if you don't want the feature.</param>
        /// <param name="autoDismissSeconds">The default value is 180. If time = 0 then the dialog is not dismissed automatically.</param>
        /// <param name="moreInfoUrl">The URL of the knowledge-base page related to the dialog being displayed</param>
        /// <returns>Returns the result from user's button click.</returns>
        public static AlertBoxResult ShowDialog(string message, bool doNotDisplayAgainOption = true,
                                                int autoDismissSeconds = 180, string moreInfoUrl = null)
        {
            AlertBox alert = new AlertBox
                             {
                                 Message = message,
                                 DoNotDisplayAgainVisibility = doNotDisplayAgainOption
                                                                   ? Visibility.Visible
                                                                   : Visibility.Collapsed,
                                 MoreInformationUrl = moreInfoUrl
                             };

            // http://msdn.microsoft.com/en-us/library/system.windows.threading.dispatchertimer.tick.aspx
            if (autoDismissSeconds > 0)
            {
                alert._autoDismissTimer.Interval = new TimeSpan(days : 0, hours : 0, minutes : 0,
                                                                seconds : autoDismissSeconds);
                alert._autoDismissTimer.Start();
            }

            alert.ShowDialog();
            alert._autoDismissTimer.Stop();
            return alert.Result;
        }

        // http://msdn.microsoft.com/en-us/library/system.windows.threading.dispatchertimer.tick.aspx
        private void AutoDismissTimer_Tick(object sender, EventArgs e)
        {
            _autoDismissTimer.Stop();

            //Auto-dismiss turns the user's intention to be OK - so return the same result as if the user has clicked the OK button
            Ok_Click(sender, new RoutedEventArgs(RadioButton.ClickEvent));
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (DoNotDisplayAgain == true)
            {
                Result = AlertBoxResult.OkDoNotShowAgain;
            }
            else
            {
                Result = AlertBoxResult.Ok;
            }
        }

        // http://msdn.microsoft.com/en-us/library/system.diagnostics.process.start.aspx
        private void MoreInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(MoreInformationUrl);
                // Let the launched page come to the front.
                Topmost = false;
            }
            catch (Exception ex)
            {
                ex.Data.Add(key: "URL", value: MoreInformationUrl);
                Logger.TryWriteLogText("Error launching more information.", ex, "GUI-AB1",
                                       EventLogEntryType.Error);
            }
        }
    }
}
