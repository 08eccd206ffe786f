/*
 * Builds a transform matrix from a scale factor and a bounds rectangle.
 */
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Oak.UI
{
    public interface IPageBoundsRoundingLayout
    {
        Matrix CalculateTransform(double scale, Rect bounds);
    }
}
