/*
 * Gizmo that keeps a gantt swimlane key and row index for callers to read, and passes the scale
 * service to the base class.
 */
namespace Dratanor.Oak.UI.Gizmos {
    using Dratanor.Oak.Core.Gantt;
    using Dratanor.Oak.UI.Scaling;
    using System.Windows;
    using System.Windows.Media;

    public sealed class GanttSwimlaneGizmo : GizmoBase {
        public GanttSwimlaneGizmo(GanttSwimlaneKey key, IScaleService scaleService, int rowIndex) : base(scaleService) {
            this.Key = key;
            this.RowIndex = rowIndex;
        }

        public override string AutomationName => "GanttSwimlaneGizmo";

        public GanttSwimlaneKey Key { get; }

        public int RowIndex { get; }

        /// <summary>
        /// Draws nothing, so this gizmo leaves no visible mark within its bounds.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext, Rect bounds) {
        }
    }
}
