/*
 * Switches the Dock of every child of a DockPanel between two values, depending on whether the
 * panel's width or height, as chosen by Trigger, is above Threshold. With DefaultOrientation
 * Vertical, sizes at or below the threshold dock the children Top and larger sizes dock them Left;
 * Horizontal swaps the pair. SizeChanged reassigns only when the size crosses the threshold, while
 * changes to Threshold, Trigger or DefaultOrientation, and each newly added child, apply the rule
 * again from the current actual size. Every path compares with a strict greater-than, so a size
 * equal to the threshold counts as small.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torritix.CommandPowerManager.GUI.Controls
{
    public class SizeReactivePanel : DockPanel
    {
        /// <summary>
        /// Size boundary in WPF layout units. It defaults to 0, so with the default any non-zero
        /// size counts as large.
        /// </summary>
        public static readonly DependencyProperty ThresholdProperty = DependencyProperty.Register(
            "Threshold", typeof(double), typeof(SizeReactivePanel), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                                            new PropertyChangedCallback(OnThresholdChanged))
        );

        /// <summary>
        /// Selects which dimension is compared with Threshold: Height selects the height, and any
        /// other value selects the width.
        /// </summary>
        public static readonly DependencyProperty TriggerProperty = DependencyProperty.Register(
            "Trigger", typeof(TriggerPropertyType), typeof(SizeReactivePanel), new FrameworkPropertyMetadata(TriggerPropertyType.Width, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                                            new PropertyChangedCallback(OnTriggerChanged))
        );

        /// <summary>
        /// Selects the small/large pair of Dock values; defaults to Vertical.
        /// </summary>
        public static readonly DependencyProperty DefaultOrientationProperty = DependencyProperty.Register(
            "DefaultOrientation", typeof(Orientation), typeof(SizeReactivePanel), new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange,
                                                        new PropertyChangedCallback(OnDefaultOrientationChanged))
        );

        public SizeReactivePanel()
        {
            this.SizeChanged += new System.Windows.SizeChangedEventHandler(this.OnSizeChanged);
        }

        /// <summary>
        /// Reads the previous and new size along the Trigger axis and writes Dock only on a
        /// crossing. Example with Threshold 500: going from 480 to 520 sets the large dock, 520 to
        /// 530 changes nothing, and 530 to 500 sets the small dock. Between crossings, a Dock set
        /// on a child elsewhere is left alone.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double previousSize = 0, newSize = 0;
            // Starts from the Vertical pair, Top when small and Left when large, and swaps it
            // below for Horizontal.
            Dock smallDockProperty = Dock.Top, largeDockProperty = Dock.Left;

            if (this.Trigger == TriggerPropertyType.Height)
            {
                previousSize = e.PreviousSize.Height;
                newSize = e.NewSize.Height;
            }
            else
            {
                previousSize = e.PreviousSize.Width;
                newSize = e.NewSize.Width;
            }

            if (this.DefaultOrientation == Orientation.Horizontal)
            {
                smallDockProperty = Dock.Left;
                largeDockProperty = Dock.Top;
            }

            // The first SizeChanged has a previous size of 0, so with a non-negative threshold it
            // counts as a crossing whenever the new size is above the threshold.
            if (newSize > this.Threshold && previousSize <= this.Threshold)
            {
                foreach (UIElement child in this.Children)
                {
                    child.SetValue(DockPanel.DockProperty, largeDockProperty);
                }
            }
            else if (newSize <= this.Threshold && previousSize > this.Threshold)
            {
                foreach (UIElement child in this.Children)
                {
                    child.SetValue(DockPanel.DockProperty, smallDockProperty);
                }
            }
        }

        public double Threshold
        {
            get { return (double)GetValue(ThresholdProperty); }
            set { SetValue(ThresholdProperty, value); }
        }

        /// <summary>
        /// Applies the rule again with the new threshold against the current actual size, without
        /// needing a crossing. Before the first layout, ActualWidth and ActualHeight are 0, so
        /// children get the small dock unless the threshold is negative.
        /// </summary>
        static void OnThresholdChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            SizeReactivePanel panel = obj as SizeReactivePanel;

            if ( panel != null )
            {
                double actualSize = 0;

                if (panel.Trigger == TriggerPropertyType.Height)
                {
                    actualSize = panel.ActualHeight;
                }
                else
                {
                    actualSize = panel.ActualWidth;
                }

                Dock smallDockProperty = Dock.Top, largeDockProperty = Dock.Left;

                if (panel.DefaultOrientation == Orientation.Horizontal)
                {
                    smallDockProperty = Dock.Left;
                    largeDockProperty = Dock.Top;
                }

                // Takes the value from the event arguments; it equals panel.Threshold at this
                // point.
                double threshold = (double)ea.NewValue;

                if (actualSize > threshold)
                {
                    foreach (UIElement child in panel.Children)
                    {
                        child.SetValue(DockPanel.DockProperty, largeDockProperty);
                    }
                }
                else
                {
                    foreach (UIElement child in panel.Children)
                    {
                        child.SetValue(DockPanel.DockProperty, smallDockProperty);
                    }
                }
            }
        }

        public TriggerPropertyType Trigger
        {
            get { return (TriggerPropertyType)GetValue(TriggerProperty); }
            set { SetValue(TriggerProperty, value); }
        }

        /// <summary>
        /// Same as OnThresholdChanged, but the dimension comes from the new Trigger value, while
        /// Threshold and DefaultOrientation are read from the panel.
        /// </summary>
        static void OnTriggerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            SizeReactivePanel panel = obj as SizeReactivePanel;

            if (panel != null)
            {
                double actualSize = 0;
                TriggerPropertyType trigger = (TriggerPropertyType)ea.NewValue;

                if (trigger == TriggerPropertyType.Height)
                {
                    actualSize = panel.ActualHeight;
                }
                else
                {
                    actualSize = panel.ActualWidth;
                }

                Dock smallDockProperty = Dock.Top, largeDockProperty = Dock.Left;

                if (panel.DefaultOrientation == Orientation.Horizontal)
                {
                    smallDockProperty = Dock.Left;
                    largeDockProperty = Dock.Top;
                }

                double threshold = panel.Threshold;

                if (actualSize > threshold)
                {
                    foreach (UIElement child in panel.Children)
                    {
                        child.SetValue(DockPanel.DockProperty, largeDockProperty);
                    }
                }
                else
                {
                    foreach (UIElement child in panel.Children)
                    {
                        child.SetValue(DockPanel.DockProperty, smallDockProperty);
                    }
                }
            }
        }

        public Orientation DefaultOrientation
        {
            get { return (Orientation)GetValue(DefaultOrientationProperty); }
            set { SetValue(DefaultOrientationProperty, value); }
        }

        /// <summary>
        /// Same reapplication, with the Dock pair chosen from the new orientation. Example: for a
        /// panel 600 wide, with Trigger Width and Threshold 500, every child moves from Left to Top
        /// when DefaultOrientation becomes Horizontal.
        /// </summary>
        static void OnDefaultOrientationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ea)
        {
            SizeReactivePanel panel = obj as SizeReactivePanel;

            if (panel != null)
            {
                double actualSize = 0;
                TriggerPropertyType trigger = panel.Trigger;

                if (trigger == TriggerPropertyType.Height)
                {
                    actualSize = panel.ActualHeight;
                }
                else
                {
                    actualSize = panel.ActualWidth;
                }

                Dock smallDockProperty = Dock.Top, largeDockProperty = Dock.Left;

                Orientation newOrientation = (Orientation)ea.NewValue;
                if (newOrientation == Orientation.Horizontal)
                {
                    smallDockProperty = Dock.Left;
                    largeDockProperty = Dock.Top;
                }

                double threshold = panel.Threshold;

                if (actualSize > threshold)
                {
                    foreach (UIElement child in panel.Children)
                    {
                        child.SetValue(DockPanel.DockProperty, largeDockProperty);
                    }
                }
                else
                {
                    foreach (UIElement child in panel.Children)
                    {
                        child.SetValue(DockPanel.DockProperty, smallDockProperty);
                    }
                }
            }
        }

        /// <summary>
        /// Gives each child added to the panel the Dock that matches the current size, overwriting
        /// any Dock the child already had. Only added children that are UIElements are handled;
        /// removals need no work.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            // visualAdded is null when the change is only a removal.
            if (visualAdded != null)
            {
                UIElement child = visualAdded as UIElement;

                if (child != null)
                {
                    double actualSize = 0;

                    if (this.Trigger == TriggerPropertyType.Height)
                    {
                        actualSize = this.ActualHeight;
                    }
                    else
                    {
                        actualSize = this.ActualWidth;
                    }

                    Dock smallDockProperty = Dock.Top, largeDockProperty = Dock.Left;

                    if (this.DefaultOrientation == Orientation.Horizontal)
                    {
                        smallDockProperty = Dock.Left;
                        largeDockProperty = Dock.Top;
                    }

                    if (actualSize > this.Threshold)
                    {
                        child.SetValue(DockPanel.DockProperty, largeDockProperty);
                    }
                    else
                    {
                        child.SetValue(DockPanel.DockProperty, smallDockProperty);
                    }
                }
            }
        }
    }
}
