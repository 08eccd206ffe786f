/*
 * Draws a numeric value as a label at a point; Position gives the label's placement.
 */
using System.Windows;
using System.Windows.Media;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IPreviewLabelRenderer
    {
        Position Position { get; }

        void DrawLabel(DrawingContext drawingContext, Point position, double value);
    }
}
