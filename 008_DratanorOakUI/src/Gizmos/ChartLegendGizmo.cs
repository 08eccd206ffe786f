/*
 * Outlines a chart legend while the highlight pipeline reports its node as highlighted, and draws
 * nothing otherwise. A NodeGizmoHighlightState watches the node through the pipeline and calls
 * OnHighlight on each change, which schedules a repaint. Disposal ends that subscription.
 */
using System.Windows;
using System.Windows.Media;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Gizmos
{
    public class ChartLegendGizmo : GizmoBase
    {
        private readonly NodeGizmoHighlightState _highlightState;

        public ChartLegendGizmo(
            PageObjectKey pageObjectKey,
            ISyntaxNodePath nodePath,
            IScaleService scaleService,
            IHighlightPipeline highlightPipeline)
            : base(scaleService)
        {
            // The highlight state keeps a subscription to the pipeline until OnDisposed releases
            // it, and the callback only triggers a repaint.
            _highlightState = new NodeGizmoHighlightState(pageObjectKey, nodePath, highlightPipeline, OnHighlight);
        }

        public override string AutomationName => "LegendObject";

        private void OnHighlight()
        {
            InvalidateVisual();
        }

        protected override void OnDisposed()
        {
            _highlightState.Dispose();
        }

        protected override void OnRender(DrawingContext drawingContext, Rect bounds)
        {
            if (_highlightState.IsHighlighted)
            {
                var hairline = ScaleService.Hairline;
                var rect = bounds;
                // Shifting the rect by half a hairline moves the centred stroke so that its top
                // and left edges line up with bounds instead of straddling them.
                rect.Offset(hairline / 2, hairline / 2);
                drawingContext.DrawRectangle(null, new Pen(GizmoBrushes.HighlightOutline, ScaleService.Hairline), rect);
            }
        }
    }
}
