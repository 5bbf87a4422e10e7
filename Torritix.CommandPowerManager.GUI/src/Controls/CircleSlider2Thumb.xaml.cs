/*
 * Two draggable knobs rotate around a shared centre, and a highlight element is clipped to the pie
 * slice between them. Each drag handler turns mouse movement into a whole-degree angle in
 * Thumb1Rotation or Thumb2Rotation. Any change to either rotation queues RedrawHiglight, which
 * also runs on Loaded and whenever the control becomes visible. Both thumbs share one set of drag
 * fields, so each DragDelta depends on values recorded by the DragStarted of the same drag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System;


namespace Torritix.CommandPowerManager.GUI.Controls
{
    /// <summary>
    /// Interaction logic for CircleSlider2Thumb.xaml
    /// </summary>
    public partial class CircleSlider2Thumb : UserControl
    {
        public CircleSlider2Thumb()
        {
            InitializeComponent();

            // A Transparent background, unlike a null one, is hit-testable, so mouse input over
            // empty parts of the control still reaches it.
            Background = Brushes.Transparent;
            this.Loaded += new RoutedEventHandler(CircleSlider_Loaded);
            IsVisibleChanged += CircleSlider2Thumb_IsVisibleChanged;
        }

        private void CircleSlider2Thumb_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Layout is forced first so that TranslatePoint in RedrawHiglight reads the thumbs'
            // current positions rather than stale ones from while the control was hidden.
            if ((bool)e.NewValue)
            {
                this.UpdateLayout();
                this.RedrawHiglight();
            }
        }

        void CircleSlider_Loaded(object sender, RoutedEventArgs e)
        {
            this.RedrawHiglight();
        }

        #region Public Properties

        public Brush TrackBrush
        {
            get { return (Brush)GetValue(TrackBrushProperty); }
            set { SetValue(TrackBrushProperty, value); }
        }

        public Brush SelectionRangeBrush
        {
            get { return (Brush)GetValue(SelectionRangeBrushProperty); }
            set { SetValue(SelectionRangeBrushProperty, value); }
        }

        public Geometry Thumb1Image
        {
            get { return (Geometry)GetValue(Thumb1GeometryProperty); }
            set { SetValue(Thumb1GeometryProperty, value); }
        }

        public Geometry Thumb2Image
        {
            get { return (Geometry)GetValue(Thumb2GeometryProperty); }
            set { SetValue(Thumb2GeometryProperty, value); }
        }

        public string Thumb1ToolTip
        {
            get { return (string)GetValue(Thumb1ToolTipProperty); }
            set { SetValue(Thumb1ToolTipProperty, value); }
        }

        public string Thumb2ToolTip
        {
            get { return (string)GetValue(Thumb2ToolTipProperty); }
            set { SetValue(Thumb2ToolTipProperty, value); }
        }

        public double Thumb1Rotation
        {
            get { return (double)GetValue(Thumb1RotationProperty); }
            set { SetValue(Thumb1RotationProperty, value); }
        }

        public double Thumb2Rotation
        {
            get { return (double)GetValue(Thumb2RotationProperty); }
            set { SetValue(Thumb2RotationProperty, value); }
        }

        public static readonly DependencyProperty TrackBrushProperty = DependencyProperty.Register("TrackBrush", typeof(Brush), typeof(CircleSlider2Thumb), 
            new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00)), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SelectionRangeBrushProperty = DependencyProperty.Register("SelectionRangeBrush", typeof(Brush), typeof(CircleSlider2Thumb),
            new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(0xCC, 0xCC, 0xCC)), FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty Thumb1GeometryProperty = DependencyProperty.Register("Thumb1Image", typeof(Geometry), typeof(CircleSlider2Thumb),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty Thumb2GeometryProperty = DependencyProperty.Register("Thumb2Image", typeof(Geometry), typeof(CircleSlider2Thumb),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty Thumb1ToolTipProperty = DependencyProperty.Register("Thumb1ToolTip", typeof(string), typeof(CircleSlider2Thumb),
            new FrameworkPropertyMetadata(""));

        public static readonly DependencyProperty Thumb2ToolTipProperty = DependencyProperty.Register("Thumb2ToolTip", typeof(string), typeof(CircleSlider2Thumb),
            new FrameworkPropertyMetadata(""));

        // We are using this dependency porperty as a way to get notified of changes in the thumb positions from the parent container, so we can update our graphics accordingly
        public static readonly DependencyProperty Thumb1RotationProperty = DependencyProperty.Register("Thumb1Rotation", typeof(double), typeof(CircleSlider2Thumb),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnThumbChanged));

        public static readonly DependencyProperty Thumb2RotationProperty = DependencyProperty.Register("Thumb2Rotation", typeof(double), typeof(CircleSlider2Thumb),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, OnThumbChanged));

        #endregion

        /// <summary>
        /// The redraw is queued instead of run inside the property callback, so it happens after
        /// the change has finished propagating; DataBind priority still runs ahead of Render.
        /// </summary>
        private static void OnThumbChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var instance = obj as CircleSlider2Thumb;
            if (instance != null)
            {
                instance.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind, new Action(() =>
                {
                    instance.RedrawHiglight();
                }));
            }
        }

        /// <summary>
        /// Builds the clip from the centre (100,100) with an unstroked line to a point 16 units
        /// along each thumb's X axis, then a clockwise arc of radius 100 to the second thumb's
        /// point. The large-arc flag makes the arc take the side longer than a half circle. The
        /// figure is left open, but as a clip region it fills as if closed back to the centre.
        /// </summary>
        private void RedrawHiglight()
        {
            Point thumbOffset1 = thumb1.TranslatePoint(new Point(16, 0), root);
            Point thumbOffset2 = thumb2.TranslatePoint(new Point(16, 0), root);

            LineSegment highlightStartLine = new LineSegment(thumbOffset1, false);

            ArcSegment highlightArc = new ArcSegment(thumbOffset2, new Size(100, 100), 0.0, true, SweepDirection.Clockwise, false);

            PathFigure figure = new PathFigure();
            figure.StartPoint = new Point(100, 100);
            figure.Segments.Add(highlightStartLine);
            figure.Segments.Add(highlightArc);

            PathGeometry clip = new PathGeometry();
            clip.Figures.Add(figure);

            highlight.Clip = clip;
        }

        /// <summary>
        /// Drag state shared by both thumbs: the rotation when the drag began, the vector from
        /// centre to the pointer at that moment, and the rotation centre in root coordinates.
        /// </summary>
        double _initialAngle;
        Vector _startVector;
        Point _centerPoint;

        /// <summary>
        /// The sender's parent Grid sits inside the track Canvas that rotates. If that Canvas is
        /// not found, nothing is recorded and the fields keep their previous values.
        /// </summary>
        private void Thumb1_DragStarted(object sender, DragStartedEventArgs e)
        {
            Grid thumb = VisualTreeHelper.GetParent(sender as DependencyObject) as Grid;
            Canvas track = VisualTreeHelper.GetParent(thumb) as Canvas;
            if (track != null)
            {
                // The centre is the track's RenderTransformOrigin scaled by its Width and Height.
                // For example, a 200x200 track with origin (0.5,0.5) gives (100,100).
                Point centerPointRelativeToThisSkider = new Point(track.Width * track.RenderTransformOrigin.X, track.Height * track.RenderTransformOrigin.Y);
                _centerPoint = track.TranslatePoint(centerPointRelativeToThisSkider, root);

                Point p = Mouse.GetPosition(root);
                _startVector = Point.Subtract(p, _centerPoint);

                _initialAngle = Thumb1Rotation;
            }
        }

        /// <summary>
        /// The angle is measured from the vector at drag start, not from the previous delta, so
        /// rounding errors do not build up over a long drag.
        /// </summary>
        private void Thumb1_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point currentPoint = Mouse.GetPosition(root);
            Vector deltaVector = Point.Subtract(currentPoint, _centerPoint);

            // AngleBetween gives signed degrees in (-180,180]. Dragging past the opposite side
            // flips the sign, but the modulo below maps both signs to the same final angle.
            double angle = Vector.AngleBetween(_startVector, deltaVector);

            if (angle >= 0)
            {
                // For example, a drag starting at 350 that turns +20 gives 370 % 360 = 10.
                Thumb1Rotation = (_initialAngle + System.Math.Round(angle, 0)) % 360;
            }
            else
            {
                // The C# % operator keeps a negative sign, so 360 is added first. For example, a
                // start of 10 and an angle of -30 give (10 - 30 + 360) % 360 = 340. The result
                // stays in [0,360) whenever _initialAngle is in that range.
                Thumb1Rotation = (_initialAngle + System.Math.Round(angle, 0) + 360) % 360;
            }
        }

        /// <summary>
        /// Same as Thumb1_DragStarted but records Thumb2Rotation, which overwrites the shared
        /// fields.
        /// </summary>
        private void Thumb2_DragStarted(object sender, DragStartedEventArgs e)
        {
            Grid thumb = VisualTreeHelper.GetParent(sender as DependencyObject) as Grid;
            Canvas track = VisualTreeHelper.GetParent(thumb) as Canvas;
            if (track != null)
            {
                Point centerPointRelativeToThisSkider = new Point(track.Width * track.RenderTransformOrigin.X, track.Height * track.RenderTransformOrigin.Y);
                _centerPoint = track.TranslatePoint(centerPointRelativeToThisSkider, root);

                Point p = Mouse.GetPosition(root);
                _startVector = Point.Subtract(p, _centerPoint);

                _initialAngle = Thumb2Rotation;

            }
        }

        /// <summary>
        /// Same computation as Thumb1_DragDelta, written to Thumb2Rotation, which in turn triggers
        /// OnThumbChanged and the redraw.
        /// </summary>
        private void Thumb2_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Point currentPoint = Mouse.GetPosition(root);
            Vector deltaVector = Point.Subtract(currentPoint, _centerPoint);

            double angle = Vector.AngleBetween(_startVector, deltaVector);

            if (angle >= 0)
            {
                Thumb2Rotation = (_initialAngle + System.Math.Round(angle, 0)) % 360;
            }
            else
            {
                Thumb2Rotation = (_initialAngle + System.Math.Round(angle, 0) + 360) % 360;
            }
        }
    }
}
