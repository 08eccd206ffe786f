/*
 * Draws the selection and highlight outline for a category-axis node in a chart, and owns the
 * gap-adjustment adorners that belong to that axis. The constructor accepts only nodes whose
 * annotation producer is a PlotDefinitionProducer. It creates an adorner for each gap source the
 * GizmoSource provides, then subscribes to the selection and highlight pipelines. Selection
 * changes show or collapse the adorners, and highlight changes trigger a repaint. A thin axis is
 * drawn as a line, while a wider one gets a rectangle outline. Disposal releases the adorners
 * along with both state subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.Scaling;

namespace Dratanor.Oak.UI.Gizmos
{
    public class CategoryAxisGizmo : GizmoBase, INodeGizmo, IAdornedGizmo
    {
        private readonly Maybe<CategoryAxisClusteredChartGapGizmo> _clusteredGapAdjustmentAdorner;
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly Maybe<CategoryAxisGapAdjustmentGizmo> _gapAdjustmentAdorner;
        private readonly CategoryAxisGizmoSource _gizmoSource;
        private readonly NodeGizmoHighlightState _highlightState;

        private readonly PageObjectKey _pageObjectKey;
        private readonly IScaleService _scaleService;

        private readonly NodeGizmoSelectionState _selectionState;

        public CategoryAxisGizmo(PageObjectKey pageObjectKey,
            IStatefulCommandHandlerContainer commands,
            IScaleService scaleService,
            SyntaxNodeIdentifier identifier,
            CategoryAxisGizmoSource gizmoSource,
            ISelectionPipeline selectionPipeline,
            IHighlightPipeline highlightPipeline,
            int zOrder)
            : base(scaleService)
        {
            _pageObjectKey = pageObjectKey;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
            _gizmoSource = gizmoSource ?? throw new ArgumentNullException(nameof(gizmoSource));

            NodePath = identifier.NodeKey;
            // Any node not produced by a PlotDefinitionProducer is rejected with
            // NotSupportedException before any adorner or pipeline subscription is created.
            if (NodePath.Current.Annotation.Producer is not PlotDefinitionProducer)
            {
                throw new NotSupportedException();
            }

            // Each adorner exists only when the matching source is present. The lambda ignores the
            // unwrapped value and builds the gizmo from the whole _gizmoSource.
            _gapAdjustmentAdorner = ((Maybe<GapGizmoSource>)_gizmoSource.GapGizmo).PipeMaybe(x =>
                new CategoryAxisGapAdjustmentGizmo(_pageObjectKey, _scaleService, _commands, _gizmoSource));

            _clusteredGapAdjustmentAdorner = ((Maybe<ClusteredGapGizmoSource>)_gizmoSource.ClusteredGapGizmo).PipeMaybe(x =>
                new CategoryAxisClusteredChartGapGizmo(_scaleService, _commands, _gizmoSource));

            // The selection callback toggles adorner visibility, while the highlight callback only
            // repaints this gizmo.
            _selectionState = new NodeGizmoSelectionState(pageObjectKey, NodePath, selectionPipeline, OnSelection);
            _highlightState = new NodeGizmoHighlightState(pageObjectKey, NodePath, highlightPipeline, InvalidateVisual);

            Cursor = Cursors.Arrow;
        }

        public override string AutomationName => "CategoryAxis";

        public ISyntaxNodePath NodePath { get; }

        /// <summary>
        /// Every adorner, whether gap or clustered gap, is made Visible while the axis is selected
        /// and Collapsed otherwise. Collapsed adorners take up no layout space.
        /// </summary>
        private void OnSelection(bool selected)
        {
            foreach (var adorner in GetAdorners())
            {
                adorner.Visibility = selected ? Visibility.Visible : Visibility.Collapsed;
            }

            InvalidateVisual();
        }

        /// <summary>
        /// Highlight takes priority over selection. A highlighted axis draws only the highlight
        /// pen. A selected one draws a line in the selection background colour plus a dot at each
        /// end. When neither applies, nothing is drawn.
        /// </summary>
        private void RenderAsLine(DrawingContext drawingContext, double hairline, Point start, Point end)
        {
            if (_highlightState.IsHighlighted)
            {
                var linePen = GizmoPens.HighlightLine(_gizmoSource.Thickness, hairline);
                drawingContext.DrawLine(linePen, start, end);
                return;
            }

            if (_selectionState.IsSelected)
            {
                var dotPen = new Pen(GizmoBrushes.SelectionOutline, hairline);
                drawingContext.DrawLine(
                    new Pen(GizmoBrushes.SelectionBackground, hairline),
                    start,
                    end);

                drawingContext.DrawGizmoSelectionDot(start, dotPen, hairline);
                drawingContext.DrawGizmoSelectionDot(end, dotPen, hairline);
            }
        }

        /// <summary>
        /// Yields the gap adorner first and then the clustered-gap adorner, skipping any that are
        /// absent. The sequence can be empty.
        /// </summary>
        public IEnumerable<FrameworkElement> GetAdorners()
        {
            if (_gapAdjustmentAdorner.HasValue)
            {
                yield return _gapAdjustmentAdorner.Value;
            }

            if (_clusteredGapAdjustmentAdorner.HasValue)
            {
                yield return _clusteredGapAdjustmentAdorner.Value;
            }
        }

        protected override void OnDisposed()
        {
            // Only adorners that implement IDisposable are disposed.
            foreach (var disposable in GetAdorners().OfType<IDisposable>())
            {
                disposable.Dispose();
            }

            _selectionState.Dispose();
            _highlightState.Dispose();
        }

        protected override void OnRender(DrawingContext drawingContext, Rect bounds)
        {
            var hairline = ScaleService.Hairline;

            // A background rectangle inflated by 4 units on each side is drawn on every render,
            // before any state checks.
            drawingContext.DrawTransparentBackgroundRectangle(bounds.Inflated(4), hairline);

            // An axis whose cross-axis size is at or below the configured thickness is rendered as
            // a centre line. For a horizontal chart this means a height near Thickness gives a
            // horizontal line through the vertical middle of bounds.
            if (_gizmoSource.ChartDirection == ChartDirection.Horizontal &&
                bounds.Height.IsLessThanOrCloseTo(_gizmoSource.Thickness))
            {
                var start = new Point(bounds.Left, (bounds.Top + bounds.Bottom) / 2);
                var end = new Point(bounds.Right, (bounds.Top + bounds.Bottom) / 2);
                RenderAsLine(drawingContext, hairline, start, end);

                return;
            }

            if (_gizmoSource.ChartDirection == ChartDirection.Vertical &&
                bounds.Width.IsLessThanOrCloseTo(_gizmoSource.Thickness))
            {
                var start = new Point((bounds.Left + bounds.Right) / 2, bounds.Top);
                var end = new Point((bounds.Left + bounds.Right) / 2, bounds.Bottom);
                RenderAsLine(drawingContext, hairline, start, end);

                return;
            }

            // Wider axes use rectangles, again with highlight taking priority over selection.
            if (_highlightState.IsHighlighted)
            {
                drawingContext.DrawGizmoHighlightRectangle(bounds, ScaleService.Hairline);
                return;
            }

            if (_selectionState.IsSelected)
            {
                drawingContext.DrawGizmoSelectionRectangle(bounds, ScaleService.Hairline);
            }
        }
    }
}
