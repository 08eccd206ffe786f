/*
 * A Gantt drag operation with settable clamp flags for each axis, a duplicate flag and a move
 * event. It renders given bounds, a hairline thickness and a date axis.
 */
using System.Windows;
using System.Windows.Media;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.UI.Gizmos.Common;

namespace Dratanor.Oak.UI.Gizmos.Gantt
{
    public interface IDragDropOperation
    {
        bool IsClampX { get; set; }
        bool IsClampY { get; set; }
        bool IsDuplicate { get; set; }
        InputElementDragDrop.MoveEvent MoveEvent { get; set; }

        void Render(DrawingContext drawingContext, Rect bounds, double hairline, IDateAxis axis);
    }
}
