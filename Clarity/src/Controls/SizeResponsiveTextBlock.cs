/*
 * Declares a TextBlock that swaps in the next of up to three fallback styles each time its
 * rendered size exceeds a non-zero MaxWidth or MaxHeight. The _try flags record how far the
 * sequence has gone, and OnRenderSizeChanged advances it one step per oversized size change. A
 * Text change resets the flags, so new text can step through the styles again.
 */
namespace Torritix.Clarity.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class SizeResponsiveTextBlock : TextBlock
    {

        public static readonly DependencyProperty SecondStyleProperty = DependencyProperty.Register("SecondStyle", typeof(Style), typeof(SizeResponsiveTextBlock), null);
        public static readonly DependencyProperty ThirdStyleProperty = DependencyProperty.Register("ThirdStyle", typeof(Style), typeof(SizeResponsiveTextBlock), null);
        public static readonly DependencyProperty FourthStyleProperty = DependencyProperty.Register("FourthStyle", typeof(Style), typeof(SizeResponsiveTextBlock), null);

        private bool _try2nd = false;
        private bool _try3rd = false;
        private bool _try4th = false;

        private SizeChangedInfo _sizeInfo;

        #region Constructors

        static SizeResponsiveTextBlock()
        {
            // Overriding the inherited Text metadata adds the reset callback alongside TextBlock's
            // own text handling.
            TextProperty.OverrideMetadata(typeof(SizeResponsiveTextBlock), new FrameworkPropertyMetadata(
                new PropertyChangedCallback(OnTextPropertyChanged)));
        }

        #endregion

        private static void OnTextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SizeResponsiveTextBlock txtBlock = obj as SizeResponsiveTextBlock;

            if (txtBlock != null)
            {
                // Only the flags are reset and the current Style stays, so the next overflow
                // starts again by applying SecondStyle.
                txtBlock._try2nd = false;
                txtBlock._try3rd = false;

                txtBlock._try4th = false;
            }
        }

        #region Value-Range and Style Properties

        public Style SecondStyle
        {
            get { return (Style)GetValue(SecondStyleProperty); }
            set { SetValue(SecondStyleProperty, value); }
        }

        public Style ThirdStyle
        {
            get { return (Style)GetValue(ThirdStyleProperty); }
            set { SetValue(ThirdStyleProperty, value); }
        }
        public Style FourthStyle
        {
            get { return (Style)GetValue(FourthStyleProperty); }
            set { SetValue(FourthStyleProperty, value); }
        }
        #endregion

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {

            bool applyNext = false;
            // A limit of 0 counts as no limit. For example, MaxWidth 100 and a new width of 120
            // set applyNext, and the first such change applies SecondStyle.
            if (this.MaxWidth != 0 && (sizeInfo.NewSize.Width > this.MaxWidth))
            {
                applyNext = true;
            }
            else if (this.MaxHeight != 0 && (sizeInfo.NewSize.Height > this.MaxHeight))
            {
                applyNext = true;
            }
            if (applyNext && (_try4th == false))
            {
                if (_try2nd == false)
                {
                    _sizeInfo = sizeInfo;
                    _try2nd = true;
                    // Applying a style skips the base handler for this change. The restyled text
                    // is laid out again, and a later oversized change moves on to ThirdStyle. A
                    // missing style still uses up its step.
                    if (SecondStyle != null) { this.Style = SecondStyle; }
                    else { base.OnRenderSizeChanged(sizeInfo); }
                }
                else if (_try3rd == false)
                {
                    _try3rd = true;
                    if (ThirdStyle != null) { this.Style = ThirdStyle; }
                    else { base.OnRenderSizeChanged(sizeInfo); }
                }
                else
                {
                    // After this step, _try4th blocks further style changes until the text
                    // changes.
                    _try4th = true;
                    if (FourthStyle != null) { this.Style = FourthStyle; }
                    else { base.OnRenderSizeChanged(sizeInfo); }
                }
            }
            else
            {
                base.OnRenderSizeChanged(sizeInfo);
            }
        }
    }
}
