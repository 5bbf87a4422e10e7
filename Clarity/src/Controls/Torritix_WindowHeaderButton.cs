/*
 * Declares a title-bar button type that adds hover and pressed brushes, hit-area dimensions, and a
 * geometry icon with its size and stretch, all as dependency properties on top of
 * ExtendedHitAreaButton. Nothing in this class reads these values; they are stored for a style or
 * template to bind to. The static constructor points the control at the style keyed on this type.
 * Only the four brushes are registered with AffectsRender, so changing any other property does not
 * by itself invalidate rendering.
 */
namespace Torritix.Clarity.Controls
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Represents a Title Bar Button Control with extended support for hit areas and icons
    /// </summary>
    public class Torritix_WindowHeaderButton : ExtendedHitAreaButton
    {

        /// <summary>
        /// Identifies the HoverForeground property
        /// </summary>
        public static readonly DependencyProperty HoverForegroundProperty = DependencyProperty.Register(
            "HoverForeground",
            typeof(Brush),
            typeof(Torritix_WindowHeaderButton),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Identifies the HoverBackground property
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundProperty = DependencyProperty.Register(
            "HoverBackground",
            typeof(Brush),
            typeof(Torritix_WindowHeaderButton),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Identifies the PressForeground property
        /// </summary>
        public static readonly DependencyProperty PressForegroundProperty =
            DependencyProperty.Register(
            "PressForeground",
            typeof(Brush),
            typeof(Torritix_WindowHeaderButton),
            new FrameworkPropertyMetadata(
            null,
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Identifies the PressBackground property
        /// </summary>
        public static readonly DependencyProperty PressBackgroundProperty =
            DependencyProperty.Register(
            "PressBackground",
            typeof(Brush),
            typeof(Torritix_WindowHeaderButton),
            new FrameworkPropertyMetadata(
            null,
            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Identifies the HitAreaHeight property
        /// </summary>
        public static readonly DependencyProperty HitAreaHeightProperty = DependencyProperty.Register(
            "HitAreaHeight",
            typeof(double),
            typeof(Torritix_WindowHeaderButton), new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Identifies the HitAreaWidth property
        /// </summary>
        public static readonly DependencyProperty HitAreaWidthProperty = DependencyProperty.Register(
            "HitAreaWidth",
            typeof(double),
            typeof(Torritix_WindowHeaderButton), new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Identifies the Icon property
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            "Icon",
            typeof(Geometry),
            typeof(Torritix_WindowHeaderButton),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Identifies the IconHeight property
        /// </summary>
        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register(
            "IconHeight",
            typeof(double),
            typeof(Torritix_WindowHeaderButton),
            new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Identifies the IconWidth property
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.Register(
            "IconWidth",
            typeof(double),
            typeof(Torritix_WindowHeaderButton),
            new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Identifies the IconStretch property
        /// </summary>
        public static readonly DependencyProperty IconStretchProperty = DependencyProperty.Register(
            "IconStretch",
            typeof(Stretch),
            typeof(Torritix_WindowHeaderButton),
            new FrameworkPropertyMetadata(Stretch.None));

        /// <summary>
        /// Overrides the default style key for this button type
        /// </summary>
        static Torritix_WindowHeaderButton()
        {
            // Makes theme style lookup use this type as the key instead of inheriting the base
            // button's key; without it, the base class's default style key would be used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Torritix_WindowHeaderButton), new FrameworkPropertyMetadata(typeof(Torritix_WindowHeaderButton)));
        }

        /// <summary>
        /// Gets or sets this Button's Foreground Brush when the mouse is hovered over the ExtendedHitAreaButton
        /// </summary>
        public Brush HoverForeground
        {
            // Returns null until a brush is set, because the registered default is null. Setting
            // it invalidates rendering through the AffectsRender flag.
            get { return (Brush)GetValue(HoverForegroundProperty); }
            set { SetValue(HoverForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets this Button's Background Brush when the mouse is hovered over the ExtendedHitAreaButton
        /// </summary>
        public Brush HoverBackground
        {
            // Same null default and AffectsRender behaviour as HoverForeground. The two are
            // independent, so setting one leaves the other null.
            get { return (Brush)GetValue(HoverBackgroundProperty); }
            set { SetValue(HoverBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets this Button's Foreground Brush when the mouse is pressed over the ExtendedHitAreaButton
        /// </summary>
        public Brush PressForeground
        {
            // Defaults to null. Pressed and hover brushes are separate properties, so within this
            // class a pressed brush never falls back to the hover one.
            get { return (Brush)GetValue(PressForegroundProperty); }
            set { SetValue(PressForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets this Button's Background Brush when the mouse is pressed over the ExtendedHitAreaButton
        /// </summary>
        public Brush PressBackground
        {
            // Defaults to null like the other three state brushes, and changing it invalidates
            // rendering.
            get { return (Brush)GetValue(PressBackgroundProperty); }
            set { SetValue(PressBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Height of the Hit Area for this Button
        /// </summary>
        public double HitAreaHeight
        {
            // Defaults to 0.0. Its metadata carries no measure or arrange flags, so changing it
            // does not schedule a new layout pass; an element sized from it updates only through
            // its own binding.
            get { return (double)GetValue(HitAreaHeightProperty); }
            set { SetValue(HitAreaHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Width of the Hit Area for this Button
        /// </summary>
        public double HitAreaWidth
        {
            // Also 0.0 by default with no layout flags. The cast cannot fail, because the property
            // is registered as double and never holds null.
            get { return (double)GetValue(HitAreaWidthProperty); }
            set { SetValue(HitAreaWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets this Button's Icon Geometry
        /// </summary>
        public Geometry Icon
        {
            // Null by default, so until it is set there is no geometry for the icon. No change
            // callback or render flag is registered for it.
            get { return (Geometry)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Height of this Button's Icon
        /// </summary>
        public double IconHeight
        {
            // Defaults to 0.0, a zero height until a value is set. No validation callback is
            // registered, so negative values are stored as given.
            get { return (double)GetValue(IconHeightProperty); }
            set { SetValue(IconHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Width of this Button's Icon
        /// </summary>
        public double IconWidth
        {
            // Same 0.0 default and lack of validation as IconHeight. Width and height are set
            // independently, so the icon's proportions are whatever the two values give.
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Stretch of this Button's Icon
        /// </summary>
        public Stretch IconStretch
        {
            // Defaults to Stretch.None, which under the standard Stretch meaning keeps the
            // geometry at its own size rather than scaling it to fill the space it is given.
            get { return (Stretch)GetValue(IconStretchProperty); }
            set { SetValue(IconStretchProperty, value); }
        }
    }
}
