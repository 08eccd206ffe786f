/*
 * Applies no pixel snapping: any scale and bounds give the identity matrix, so SVG output is
 * placed unchanged.
 */
using System.Windows;
using X = System.Windows.Media;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{

    public sealed class PageBoundsRoundingLayoutSvg : Oak.UI.IPageBoundsRoundingLayout
    {
        public X.Matrix CalculateTransform(double scale, Rect bounds)
        {
            return X.Matrix.Identity;
        }
    }
}
