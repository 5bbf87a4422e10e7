/*
 * Shows a tooltip whose template holds a top and a bottom tail element. Each time it opens, it
 * picks one tail and slides it sideways so the tail points at the placement target.
 * OnApplyTemplate caches the two template parts and OnOpened reads them, so tails are only moved
 * once the template has been applied. If either part is missing, the tooltip opens with no tail
 * handling at all. Changing ToolTipType swaps the whole Style for one of two application
 * resources.
 */
namespace Torritix.Clarity.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    [TemplatePart(Name = "PART_Top_Tail", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_Bottom_Tail", Type = typeof(FrameworkElement))]
    public class Torritix_ToolTip : ToolTip
    {
        /// <summary>
        /// Top-left corner of the placement target, translated into the tooltip's own coordinates
        /// when it opens.
        /// </summary>
        private static readonly Point __origin = new Point(0.0, 0.0);
        /// <summary>
        /// Set by OnApplyTemplate; it stays null when the template lacks the named part, which
        /// makes OnOpened skip positioning.
        /// </summary>
        private FrameworkElement _topTail;
        private FrameworkElement _bottomTail;

        /// <summary>
        /// Its change callback replaces the control's Style, so a Style set directly on the tooltip
        /// is overwritten when this changes. Setting it to Standard while it already holds Standard
        /// raises no change, so the style lookup does not run in that case.
        /// </summary>
        public static readonly DependencyProperty ToolTipTypeProperty =
            DependencyProperty.Register(
                "ToolTipType",
                typeof(TorritixToolTipType),
                typeof(Torritix_ToolTip),
                new FrameworkPropertyMetadata(
                   TorritixToolTipType.Standard,
                   FrameworkPropertyMetadataOptions.AffectsRender,
                   new PropertyChangedCallback(ToolTipTypeChanged)));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(
                "Title",
                typeof(string),
                typeof(Torritix_ToolTip),
                new FrameworkPropertyMetadata(""));


        public static readonly DependencyProperty TitleBrushProperty =
            DependencyProperty.Register(
                "TitleBrush",
                typeof(Brush),
                typeof(Torritix_ToolTip),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsRender));
        static Torritix_ToolTip()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_ToolTip), new FrameworkPropertyMetadata(typeof(Torritix_ToolTip)));
        }

        public TorritixToolTipType ToolTipType
        {
            get { return (TorritixToolTipType)GetValue(ToolTipTypeProperty); }
            set { SetValue(ToolTipTypeProperty, value); }
        }

        private static void ToolTipTypeChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
        {
            Torritix_ToolTip toolTip = instance as Torritix_ToolTip;
            if (toolTip != null)
            {
                switch (toolTip.ToolTipType)
                {
                    case TorritixToolTipType.Standard:
                        // TryFindResource returns null when the key is absent, and the as-cast
                        // then clears the Style.
                        toolTip.Style = Application.Current.TryFindResource("StandardToolTip") as Style;
                        break;
                    case TorritixToolTipType.Dark:
                        toolTip.Style = Application.Current.TryFindResource("DarkToolTip") as Style;
                        break;
                    default:
                        toolTip.Style = Application.Current.TryFindResource("StandardToolTip") as Style;
                        break;
                }
            }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Brush TitleBrush
        {
            get { return (Brush)GetValue(TitleBrushProperty); }
            set { SetValue(TitleBrushProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _topTail = this.Template.FindName("PART_Top_Tail", this) as FrameworkElement;
            _bottomTail = this.Template.FindName("PART_Bottom_Tail", this) as FrameworkElement;
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            base.OnOpened(e);
            if (_topTail != null && _bottomTail != null && PlacementTarget != null)
            {
                var position = PlacementTarget.TranslatePoint(__origin, this);
                // A non-negative Y means the target's top edge lies at or below the tooltip's top,
                // which is taken as the tooltip sitting above the target, so the bottom tail is
                // shown.
                if (position.Y >= 0)
                {
                    _topTail.Visibility = System.Windows.Visibility.Hidden;
                    _bottomTail.Visibility = System.Windows.Visibility.Visible;                    
                    // Keeps the tail inside the tooltip. With ActualWidth 200, tail width 20 and X
                    // 190, the sum 210 exceeds 200, so x becomes 180. With X of -30, the next line
                    // clamps x to 0.
                    double x = position.X + _bottomTail.ActualWidth > this.ActualWidth ? this.ActualWidth - _bottomTail.ActualWidth : position.X;
                    if (x < 0) { x = 0; }
                    // A new transform each time replaces the previous offset instead of adding to
                    // it.
                    _bottomTail.RenderTransform = new TranslateTransform(x, 0);
                }
                else
                {
                    _bottomTail.Visibility = System.Windows.Visibility.Hidden;
                    _topTail.Visibility = System.Windows.Visibility.Visible;
                    double x = position.X + _topTail.ActualWidth > this.ActualWidth ? this.ActualWidth - _topTail.ActualWidth : position.X;
                    if (x < 0) { x = 0; }
                    _topTail.RenderTransform = new TranslateTransform(x, 0);
                }
            }
        }
    }
}
