/*
 * Draws a circular slider with three rotatable thumbs and two highlighted arcs between them. Each
 * thumb's angle is stored in a double dependency property. Dragging a thumb measures the signed
 * angle between where the drag started and where the mouse is now, around the rotation center, and
 * writes the wrapped result back to that property. Every change of a rotation property queues
 * RedrawHiglight on the dispatcher, which reads the thumbs' current positions in root coordinates
 * and rebuilds the clip geometries of highlight1 and highlight2. The three drag-state fields are
 * shared by all thumbs, so a DragStarted must set them before the matching DragDelta reads them.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System;

namespace Torritix.CommandPowerManager.GUI.Controls
{
    /// <summary>
    /// Interaction logic for CircleSlider3Thumb.xaml
    /// </summary>
    public partial class CircleSlider3Thumb : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Rotation value of the dragged thumb when the drag started. Each DragDelta adds the angle
        /// swept since the start to this value rather than to the current one, so rounding does not
        /// build up over a long drag.
        /// </summary>
        private double _initialAngle;
        /// <summary>
        /// Vector from the rotation center to the mouse at drag start, in root coordinates;
        /// DragDelta measures the swept angle against it.
        /// </summary>
        private Vector _startVector;
        /// <summary>
        /// Rotation center in root coordinates, captured at drag start and reused for every
        /// DragDelta of that drag.
        /// </summary>
        private Point _centerPoint;

        /// <summary>
        /// Track brush, defaulting to an opaque black SolidColorBrush; AffectsRender causes a
        /// re-render when it changes.
        /// </summary>
        public static readonly DependencyProperty TrackBrushProperty = DependencyProperty.Register(
            "TrackBrush", typeof(Brush), typeof(CircleSlider3Thumb), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 0, 0)), FrameworkPropertyMetadataOptions.AffectsRender)
        );

        public static readonly DependencyProperty SelectionRange1BrushProperty = DependencyProperty.Register(
            "SelectionRange1Brush", typeof(Brush), typeof(CircleSlider3Thumb), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(204, 204, 204)), FrameworkPropertyMetadataOptions.AffectsRender)
        );

        public static readonly DependencyProperty SelectionRange2BrushProperty = DependencyProperty.Register(
            "SelectionRange2Brush", typeof(Brush), typeof(CircleSlider3Thumb), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(153, 153, 153)), FrameworkPropertyMetadataOptions.AffectsRender)
        );

        /// <summary>
        /// Registered under the name Thumb1Image, which matches its CLR wrapper rather than this
        /// field's name; XAML and bindings use the registered name. Defaults to null, as do the
        /// other two thumb geometries.
        /// </summary>
        public static readonly DependencyProperty Thumb1GeometryProperty = DependencyProperty.Register(
            "Thumb1Image", typeof(Geometry), typeof(CircleSlider3Thumb), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender)
        );

        public static readonly DependencyProperty Thumb2GeometryProperty = DependencyProperty.Register(
            "Thumb2Image", typeof(Geometry), typeof(CircleSlider3Thumb), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender)
        );

        public static readonly DependencyProperty Thumb3GeometryProperty = DependencyProperty.Register(
            "Thumb3Image", typeof(Geometry), typeof(CircleSlider3Thumb), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender)
        );

        /// <summary>
        /// Tooltip texts default to an empty string and, unlike the brushes and geometries, carry
        /// no AffectsRender flag.
        /// </summary>
        public static readonly DependencyProperty Thumb1ToolTipProperty = DependencyProperty.Register(
            "Thumb1ToolTip", typeof(string), typeof(CircleSlider3Thumb), new FrameworkPropertyMetadata("")
        );

        public static readonly DependencyProperty Thumb2ToolTipProperty = DependencyProperty.Register(
            "Thumb2ToolTip", typeof(string), typeof(CircleSlider3Thumb), new FrameworkPropertyMetadata("")
        );

        public static readonly DependencyProperty Thumb3ToolTipProperty = DependencyProperty.Register(
            "Thumb3ToolTip", typeof(string), typeof(CircleSlider3Thumb), new FrameworkPropertyMetadata("")
        );

        /// <summary>
        /// Thumb angle in degrees. The drag handlers keep it within 0 to 359, but a value set from
        /// outside is stored as given because no coercion is registered. Any change, whether from a
        /// drag or a binding, runs OnThumbChanged to redraw the highlights.
        /// </summary>
        public static readonly DependencyProperty Thumb1RotationProperty = DependencyProperty.Register(
            "Thumb1Rotation", typeof(double), typeof(CircleSlider3Thumb),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender,
                                          new PropertyChangedCallback(OnThumbChanged))
        );

        public static readonly DependencyProperty Thumb2RotationProperty = DependencyProperty.Register(
            "Thumb2Rotation", typeof(double), typeof(CircleSlider3Thumb),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender,
                                          new PropertyChangedCallback(OnThumbChanged))
        );

        public static readonly DependencyProperty Thumb3RotationProperty = DependencyProperty.Register(
            "Thumb3Rotation", typeof(double), typeof(CircleSlider3Thumb),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender,
                                          new PropertyChangedCallback(OnThumbChanged))
        );

        /// <summary>
        /// Subscribes to Loaded and IsVisibleChanged because the highlight clips are computed from
        /// the thumbs' positions in the visual tree, which need the control to be loaded and laid
        /// out.
        /// </summary>
        public CircleSlider3Thumb()
        {
            InitializeComponent();

            // A transparent, non-null background makes the whole control area take part in hit
            // testing, so mouse input over empty parts of the circle reaches the control.
            this.Background = Brushes.Transparent;

            this.Loaded += CircleSlider_Loaded;

            this.IsVisibleChanged += CircleSlider3Thumb_IsVisibleChanged;
        }

        private void CircleSlider3Thumb_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Only redraws when the control becomes visible; hiding it leaves the clips as they
            // are.
            if ((Boolean)e.NewValue)
            {
                // We need to make sure that the thumbs and track (update their size and position)
                // before redrawing the highlights.
                this.UpdateLayout();
                RedrawHiglight();
            }
        }

        private void CircleSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // First redraw once the control is loaded, so that TranslatePoint works on arranged
            // thumbs.
            RedrawHiglight();
        }

        /// <summary>
        /// The brush of the track
        /// </summary>
        public Brush TrackBrush
        {
            get { return (Brush)GetValue(TrackBrushProperty); }
            set { SetValue(TrackBrushProperty, value); }
        }

        /// <summary>
        /// The brush of the range1 highlight
        /// </summary>
        public Brush SelectionRange1Brush
        {
            get { return (Brush)GetValue(SelectionRange1BrushProperty); }
            set { SetValue(SelectionRange1BrushProperty, value); }
        }

        /// <summary>
        /// The brush of the range2 highlight
        /// </summary>
        public Brush SelectionRange2Brush
        {
            get { return (Brush)GetValue(SelectionRange2BrushProperty); }
            set { SetValue(SelectionRange2BrushProperty, value); }
        }

        /// <summary>
        /// The Geometry of the thumb 1 image
        /// </summary>
        public Geometry Thumb1Image
        {
            get { return (Geometry)GetValue(Thumb1GeometryProperty); }
            set { SetValue(Thumb1GeometryProperty, value); }
        }

        /// <summary>
        /// The Geometry of the thumb 2 image
        /// </summary>
        public Geometry Thumb2Image
        {
            get { return (Geometry)GetValue(Thumb2GeometryProperty); }
            set { SetValue(Thumb2GeometryProperty, value); }
        }

        /// <summary>
        /// The Geometry of the thumb 3 image
        /// </summary>
        public Geometry Thumb3Image
        {
            get { return (Geometry)GetValue(Thumb3GeometryProperty); }
            set { SetValue(Thumb3GeometryProperty, value); }
        }

        /// <summary>
        /// The tool tip of the thumb 1
        /// </summary>
        public string Thumb1ToolTip
        {
            get { return (string)GetValue(Thumb1ToolTipProperty); }
            set { SetValue(Thumb1ToolTipProperty, value); }
        }

        /// <summary>
        /// The tool tip of the thumb 2
        /// </summary>
        public string Thumb2ToolTip
        {
            get { return (string)GetValue(Thumb2ToolTipProperty); }
            set { SetValue(Thumb2ToolTipProperty, value); }
        }

        /// <summary>
        /// The tool tip of the thumb 3
        /// </summary>
        public string Thumb3ToolTip
        {
            get { return (string)GetValue(Thumb3ToolTipProperty); }
            set { SetValue(Thumb3ToolTipProperty, value); }
        }

        /// <summary>
        /// Thumb1 data to rotate
        /// </summary>
        public double Thumb1Rotation
        {
            get { return (double)GetValue(Thumb1RotationProperty); }
            set
            {
                SetValue(Thumb1RotationProperty, value);
            }
        }

        /// <summary>
        /// Thumb2 data to rotate
        /// </summary>
        public double Thumb2Rotation
        {
            get { return (double)GetValue(Thumb2RotationProperty); }
            set
            {
                SetValue(Thumb2RotationProperty, value);
            }
        }

        /// <summary>
        /// Thumb3 data to rotate
        /// </summary>
        public double Thumb3Rotation
        {
            get { return (double)GetValue(Thumb3RotationProperty); }
            set
            {
                SetValue(Thumb3RotationProperty, value);
            }
        }

        /// <summary>
        /// Static callback shared by all three rotation properties. The redraw is queued with
        /// BeginInvoke at DataBind priority instead of running inline, so it runs after the
        /// property change has finished, and each change queues its own redraw. The cast skips
        /// objects of any other type.
        /// </summary>
        private static void OnThumbChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CircleSlider3Thumb c = obj as CircleSlider3Thumb;

            if (c != null)
            {
                c.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind,
                    new Action(() => c.RedrawHiglight()));
            }
        }

        /// <summary>
        /// Redraws the highlight on the track
        /// </summary>
        private void RedrawHiglight()
        {
            // Each thumb's local point (16, 0) is converted into root coordinates, so the stop
            // points follow the thumbs' current render transforms.
            Point highlight1Stop = thumb1.TranslatePoint(new Point(16, 0), root);
            Point highlight2Stop = thumb2.TranslatePoint(new Point(16, 0), root);
            Point highlight3Stop = thumb3.TranslatePoint(new Point(16, 0), root);

            // Lines and arcs are built with isStroked false because they only shape a clip region,
            // not a visible outline.
            LineSegment highlight1StopLine = new LineSegment(highlight1Stop, false);
            LineSegment highlight2StopLine = new LineSegment(highlight2Stop, false);
            LineSegment highlight3StopLine = new LineSegment(highlight3Stop, false);

            // The arcs have radius 100, sweep clockwise and have isLargeArc set to true, so
            // between two given endpoints WPF takes the clockwise arc that spans more than 180
            // degrees.
            ArcSegment highlight12StopArc = new ArcSegment(highlight2Stop, new System.Windows.Size(100, 100), 0, true, SweepDirection.Clockwise, false);
            ArcSegment highlight23StopArc = new ArcSegment(highlight3Stop, new System.Windows.Size(100, 100), 0, true, SweepDirection.Clockwise, false);

            // highlight1's clip runs from (100, 100) straight to thumb 1's stop, then along the
            // arc to thumb 2's stop. When filled, the open figure is closed back to its start,
            // which gives a wedge.
            PathFigure figure = new PathFigure();
            figure.StartPoint = new Point(100, 100);
            figure.Segments.Add(highlight1StopLine);
            figure.Segments.Add(highlight12StopArc);

            PathGeometry clip = new PathGeometry();
            clip.Figures.Add(figure);

            // Assigning Clip replaces the previous geometry. The highlight element itself is never
            // moved; only the visible part of it changes.
            highlight1.Clip = clip;

            // Same construction for highlight2, running from thumb 2's stop to thumb 3's stop.
            figure = new PathFigure();
            figure.StartPoint = new Point(100, 100);
            figure.Segments.Add(highlight2StopLine);
            figure.Segments.Add(highlight23StopArc);

            clip = new PathGeometry();
            clip.Figures.Add(figure);

            highlight2.Clip = clip;
        }

        private void Thumb1_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // Walks up from the thumb to its parent Grid and then to that Grid's parent Canvas;
            // the pivot is taken from that Canvas's RenderTransformOrigin.
            Grid thumb = System.Windows.Media.VisualTreeHelper.GetParent(sender as DependencyObject) as Grid;
            Canvas centerParent = System.Windows.Media.VisualTreeHelper.GetParent(thumb) as Canvas;

            // If the grandparent is not a Canvas, nothing is recorded, and the drag uses whatever
            // center, start vector and angle the fields already hold.
            if (centerParent != null)
            {
                // Width and Height are the explicitly set sizes, not ActualWidth and ActualHeight,
                // so the Canvas needs explicit sizes. For example, a 200 x 200 Canvas with origin
                // (0.5, 0.5) gives (100, 100) in its own coordinates, which TranslatePoint then
                // maps into root.
                Point centerOfRotation = new Point(centerParent.Width * centerParent.RenderTransformOrigin.X,
                                                    centerParent.Height * centerParent.RenderTransformOrigin.Y);
                this._centerPoint = centerParent.TranslatePoint(centerOfRotation, root);
                // The mouse position is read directly relative to root, so the start point and
                // every later position share one coordinate space with the center.
                Point dragStartPoint = System.Windows.Input.Mouse.GetPosition(root);
                this._startVector = Point.Subtract(dragStartPoint, _centerPoint);
                this._initialAngle = this.Thumb1Rotation;
            }
        }

        private void Thumb1_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Point currentDragPoint = System.Windows.Input.Mouse.GetPosition(root);
            Vector deltaVector = Point.Subtract(currentDragPoint, _centerPoint);

            // Vector.AngleBetween returns a signed angle in degrees, between -180 and 180, from
            // the start vector to the current one. On screen, where y points down, a positive
            // angle means clockwise.
            double angle = Vector.AngleBetween(_startVector, deltaVector);

            // The angle is rounded to whole degrees and wrapped into 0 to 359. For a negative
            // angle, 360 is added first because C#'s % keeps the sign of the dividend. Examples:
            // initial 350 with angle 20 gives 370 % 360 = 10, and initial 10 with angle -30 gives
            // (10 - 30 + 360) % 360 = 340.
            if (angle >= 0.0)
            {
                this.Thumb1Rotation = (this._initialAngle + Math.Round(angle, 0)) % 360;
            }
            else
            {
                this.Thumb1Rotation = (this._initialAngle + Math.Round(angle, 0) + 360) % 360;
            }
        }

        /// <summary>
        /// Same as Thumb1_DragStarted, but the baseline is Thumb2Rotation. The shared fields are
        /// overwritten, so only one thumb's drag state is held at a time.
        /// </summary>
        private void Thumb2_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            Grid thumb = System.Windows.Media.VisualTreeHelper.GetParent(sender as DependencyObject) as Grid;
            Canvas centerParent = System.Windows.Media.VisualTreeHelper.GetParent(thumb) as Canvas;

            if (centerParent != null)
            {
                Point centerOfRotation = new Point(centerParent.Width * centerParent.RenderTransformOrigin.X,
                                                    centerParent.Height * centerParent.RenderTransformOrigin.Y);
                this._centerPoint = centerParent.TranslatePoint(centerOfRotation, root);
                Point dragStartPoint = System.Windows.Input.Mouse.GetPosition(root);
                this._startVector = Point.Subtract(dragStartPoint, _centerPoint);
                this._initialAngle = this.Thumb2Rotation;
            }
        }

        /// <summary>
        /// Same wrap-around arithmetic as Thumb1_DragDelta, writing Thumb2Rotation, which in turn
        /// queues a highlight redraw through OnThumbChanged.
        /// </summary>
        private void Thumb2_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Point currentDragPoint = System.Windows.Input.Mouse.GetPosition(root);
            Vector deltaVector = Point.Subtract(currentDragPoint, _centerPoint);

            double angle = Vector.AngleBetween(_startVector, deltaVector);

            if (angle >= 0.0)
            {
                this.Thumb2Rotation = (this._initialAngle + Math.Round(angle, 0)) % 360;
            }
            else
            {
                this.Thumb2Rotation = (this._initialAngle + Math.Round(angle, 0) + 360) % 360;
            }
        }

        /// <summary>
        /// Drag start for thumb 3, recording Thumb3Rotation as the baseline in the shared fields.
        /// </summary>
        private void Thumb3_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            Grid thumb = System.Windows.Media.VisualTreeHelper.GetParent(sender as DependencyObject) as Grid;
            Canvas centerParent = System.Windows.Media.VisualTreeHelper.GetParent(thumb) as Canvas;

            if (centerParent != null)
            {
                Point centerOfRotation = new Point(centerParent.Width * centerParent.RenderTransformOrigin.X,
                                                    centerParent.Height * centerParent.RenderTransformOrigin.Y);
                this._centerPoint = centerParent.TranslatePoint(centerOfRotation, root);
                Point dragStartPoint = System.Windows.Input.Mouse.GetPosition(root);
                this._startVector = Point.Subtract(dragStartPoint, _centerPoint);
                this._initialAngle = this.Thumb3Rotation;
            }
        }

        /// <summary>
        /// Writes Thumb3Rotation. Because the angle is measured from the drag start, moving the
        /// mouse past the opposite side flips its sign, but the wrap lands on the same value: 190
        /// degrees reads as -170, and with initial 0 this gives (0 - 170 + 360) % 360 = 190.
        /// </summary>
        private void Thumb3_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Point currentDragPoint = System.Windows.Input.Mouse.GetPosition(root);
            Vector deltaVector = Point.Subtract(currentDragPoint, _centerPoint);

            double angle = Vector.AngleBetween(_startVector, deltaVector);

            if (angle >= 0.0)
            {
                this.Thumb3Rotation = (this._initialAngle + Math.Round(angle, 0)) % 360;
            }
            else
            {
                this.Thumb3Rotation = (this._initialAngle + Math.Round(angle, 0) + 360) % 360;
            }
        }
    }
}
