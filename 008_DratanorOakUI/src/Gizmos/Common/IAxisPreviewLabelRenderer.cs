/*
 * Contract for drawing numeric axis preview labels into a WPF drawing context.
 */
using Dratanor.Elements.Primitives;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IAxisPreviewLabelRenderer
    {
        void DrawLabel(DrawingContext drawingContext, Point position, double value);
        /// <summary>
        /// This is the Dratanor primitives Position type, not a WPF type.
        /// </summary>
        Position Position { get; }
    }
}
