/*
 * Draws a gantt swimlane separator whose look follows a selection pipeline and a highlight
 * pipeline. The constructor subscribes to both streams, and each handler resets its flag,
 * recomputes it for this separator's key and requests a redraw. OnRender then picks one look: a
 * highlight outline wins over selection dots, and selection dots win over a plain transparent
 * line. Disposing the gizmo ends both subscriptions.
 */
namespace Dratanor.Oak.UI.Gizmos {
    using Dratanor.Elements;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Gantt;
    using Dratanor.Oak.Core.Processes.Highlighting;
    using Dratanor.Oak.Core.Processes.Selection;
    using Dratanor.Oak.UI.Gizmos.Common;
    using Dratanor.Oak.UI.Scaling;
    using System;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Provides a gizmo used to represent a gantt chart swimlane separator.
    /// </summary>
    public sealed class GanttSwimlaneSeparatorGizmo : GizmoBase {
        /// <summary>
        /// Holds both pipeline subscriptions as one disposable, released in OnDisposed.
        /// </summary>
        private readonly IDisposable _subscription;
        private bool _isHighlighted;
        private bool _isSelected;

        public GanttSwimlaneSeparatorGizmo(GanttSwimlaneKey key, double thickness, PageObjectKey pageObjectKey, ISelectionPipeline selectionPipeline, IHighlightPipeline highlightPipeline, IScaleService scaleService) : base(scaleService) {
            this.Key = key;
            this.Thickness = thickness;
            this.Cursor = Cursors.Arrow;
            // StartWith replays each pipeline's last result, so both flags match the current state
            // before any new event arrives.
            this._subscription = StableCompositeDisposable.Create(
                selectionPipeline
                    .StartWith(selectionPipeline.LastResult)
                    .Select(x => x.FindPageObjectResult<GanttObjectSelectionResult>(pageObjectKey))
                    .Subscribe(this.OnSelectionChanged),
                highlightPipeline
                    .StartWith(highlightPipeline.LastResult)
                    .Subscribe(this.OnHighlightChanged));
        }

        public override string AutomationName => "GanttSwimlaneSeparatorGizmo";

        public GanttSwimlaneKey Key { get; }

        public double Thickness { get; }

        /// <summary>
        /// Clears the flag first, so it stays set only when the newest result still names this
        /// separator.
        /// </summary>
        private void OnHighlightChanged(PageHighlightResult result) {
            this._isHighlighted = false;

            // Other highlight types are skipped, and the loop stops at the first separator
            // highlight whose key equals this key.
            foreach (var highlight in result.Highlight.Highlights) {
                if (highlight is GanttSwimlaneSeparatorHighlight highlightCandidate) {
                    if (highlightCandidate.GanttSwimlaneKey == this.Key) {
                        this._isHighlighted = true;
                        break;
                    }
                }
            }

            this.InvalidateVisual();
        }

        /// <summary>
        /// A null result means no gantt selection was found for this page object, so the separator
        /// shows as unselected.
        /// </summary>
        private void OnSelectionChanged(GanttObjectSelectionResult resultCandidate) {
            this._isSelected = false;

            if (resultCandidate != null) {
                this._isSelected = resultCandidate.GanttObjectSelection.SwimlaneSeparator.Any(x => x.Key == this.Key);
            }

            this.InvalidateVisual();
        }

        protected override void OnDisposed() {
            base.OnDisposed();
            this._subscription.Dispose();
        }

        protected override void OnRender(DrawingContext drawingContext, Rect bounds) {
            var left = new Point(bounds.X, bounds.Y);
            var right = left + new Vector(bounds.Width, 0);
            // Never thinner than 2. For example, a thickness of 1 becomes 2, and with scale 1.5
            // the line width is (2 + 2) * 1.5 = 6.
            var clampedThickness = Math.Max(this.Thickness, 2);
            var lineWidth = (clampedThickness + 2) * this.ScaleService.Scale;

            if (this._isHighlighted) {
                var whitePen = new Pen(Brushes.White, lineWidth);
                // With the numbers above, this pen is 2 * 1.5 = 3 wide. Its square caps reach past
                // both ends by half that width.
                var outlinePen = new Pen(GizmoBrushes.HighlightOutline, clampedThickness * this.ScaleService.Scale) {
                    StartLineCap = PenLineCap.Square,
                    EndLineCap = PenLineCap.Square
                };

                // The wider white line goes first, so the outline drawn over it leaves a white
                // edge of 1.5 on each side.
                drawingContext.DrawLine(whitePen, left, right);
                drawingContext.DrawLine(outlinePen, left, right);
            } else if (this._isSelected) {
                drawingContext.DrawGizmoSelectionDot(left);
                drawingContext.DrawGizmoSelectionDot(right);
            } else {
                // The line is still drawn in this state, but its transparent brush leaves nothing
                // visible.
                var clearPen = new Pen(Brushes.Transparent, lineWidth);

                drawingContext.DrawLine(clearPen, left, right);
            }
        }
    }
}
