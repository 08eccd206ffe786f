/*
 * A guide with a snap point that draws into a DrawingContext, given bounds and a hairline
 * thickness.
 */
using System.Windows.Media;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.UI.Controls
{
    public interface IOutlineGuide
    {
        SnapPoint SnapPoint { get; }

        void Render(DrawingContext dc, Rectangle bounds, double hairline);
    }
}
