/*
 * Declares a button whose hit testing accepts any point tested against it, not just points over
 * drawn content.
 */
namespace Torritix.Clarity.Controls
{
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Represents a <see cref="Button"/> control that has a mouse hit area extended
    /// beyond the visual elements of the Button.
    /// </summary>
    public class ExtendedHitAreaButton : Button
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
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }
    }
}
