/*
 * Draws a hairline outline over a shape while the highlight or selection pipelines mark its node,
 * and draws nothing otherwise. It owns one highlight state and one selection state for the node.
 * Both only invalidate the visual when they change, and OnRender reads their current flags on each
 * pass. OnDisposed disposes both states, which ends their pipeline subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// The overlay of a drawn shape: its outline (an ellipse for an ellipse, else its box) in the
    /// highlight brush while the shape is highlighted, in the selection outline while it is
    /// selected.
    /// </summary>
    public sealed class ShapeGizmo : GizmoBase
    {
        private readonly BrushSelector _highlightBrushSelector;
        private readonly NodeGizmoHighlightState _highlightState;
        private readonly NodeGizmoSelectionState _selectionState;

        /// <summary>
        /// This field is public and mutable, and OnRender reads it on each pass. Any value other
        /// than Ellipse draws the box. Setting it does not itself trigger a redraw.
        /// </summary>
        public ShapeType shapeType;

        public ShapeGizmo(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, IScaleService scaleService, ISelectionPipeline selectionPipeline, IHighlightPipeline highlightPipeline, BrushSelector highlightBrushSelector)
            : base(scaleService)
        {
            _highlightBrushSelector = highlightBrushSelector ?? throw new ArgumentNullException(nameof(highlightBrushSelector));
            // The selection callback's bool is ignored because the redraw reads IsSelected anyway.
            _selectionState = new NodeGizmoSelectionState(pageObjectKey, nodePath, selectionPipeline, _ => InvalidateVisual());
            _highlightState = new NodeGizmoHighlightState(pageObjectKey, nodePath, highlightPipeline, InvalidateVisual);
        }

        public override string AutomationName => "Shape";

        protected override void OnDisposed()
        {
            _selectionState.Dispose();
            _highlightState.Dispose();
        }

        protected override void OnRender(DrawingContext drawingContext, Rect bounds)
        {
            Brush brush;
            // Highlight wins over selection, so a node that is both highlighted and selected draws
            // in the highlight brush.
            if (_highlightState.IsHighlighted)
                brush = _highlightBrushSelector.CurrentBrush;
            else if (_selectionState.IsSelected)
                brush = GizmoBrushes.SelectionOutline;
            else
                return;

            // The pen width is the scale service's Hairline value, and the shape is never filled.
            var pen = new Pen(brush, ScaleService.Hairline);
            if (shapeType == ShapeType.Ellipse)
                drawingContext.DrawEllipse(null, pen, new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2), bounds.Width / 2, bounds.Height / 2);
            else
                drawingContext.DrawRectangle(null, pen, bounds);
        }
    }
}
