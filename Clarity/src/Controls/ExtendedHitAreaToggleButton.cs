/*
 * Declares a toggle button whose hit testing accepts any point tested against it, not just points
 * over drawn content.
 */
namespace Torritix.Clarity.Controls
{
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    /// <summary>
    /// Represents a <see cref="ToggleButton"/> control that has a mouse hit area extended
    /// beyond the visual elements of the ToggleButton.
    /// </summary>
    public class ExtendedHitAreaToggleButton : ToggleButton
    {
        /// <summary>
        /// Returns a HitTestResult for hit tests on mouse input.
        /// </summary>
        /// <param name="hitTestParameters">Hit test parameter specifications for a pending hit test.</param>
        /// <returns>
        /// Hit test result.
        /// </returns>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // No content check is made, so transparent or empty parts of the button still take
            // clicks and hover.
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }
    }
}
