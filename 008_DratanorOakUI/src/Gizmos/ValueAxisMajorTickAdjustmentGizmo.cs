/*
 * Lets the user drag a single handle along a chart axis to pick a new major tick interval. The
 * constructor maps the axis end points to pixel/value pairs. It chooses a commit action from the
 * node's annotation: value axes run a SetAxisMajorTickProcess, category axes a history command,
 * and anything else throws. It then places the thumb at base value plus current major tick. While
 * dragging, the delta handler turns the pointer's pixel distance from the base into a snapped tick
 * value held as a preview, and OnRender draws a label for it. Completing the drag commits the
 * preview minus the base value, while cancelling only clears the preview.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.Scaling;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Events;
using Dratanor.Oak.UI.Gizmos.Common;


namespace Dratanor.Oak.UI.Gizmos
{
    public class ValueAxisMajorTickAdjustmentGizmo : GizmoBase
    {
        private readonly AxisPoint _basePoint;
        private readonly ChartDirection _chartDirection;
        private readonly Canvas _interactionCanvas;
        private readonly AxisPreviewLabelRenderer _labelRenderer;
        private readonly double _majorTick;
        private readonly AxisPoint _maxPoint;
        private readonly AxisPoint _minPoint;
        private readonly PageObjectKey _pageObjectKey;
        private readonly Action<ModableValue<double>> _setMajorTick;
        private readonly AxisPoint _tickPoint;
        private readonly IUIManager _uiManager;
        /// <summary>
        /// Shared by all instances: the geometry is built and frozen once in the static
        /// constructor.
        /// </summary>
        private static Geometry s_dragGeometry;
        private static Brush s_penBrush;
        private EventListener _listener = new EventListener();

        /// <summary>
        /// Non-null only between drag start and drag end/cancel, and this decides whether OnRender
        /// shows the label or the drag glyph.
        /// </summary>
        private AxisPoint? _previewTick;

        static ValueAxisMajorTickAdjustmentGizmo()
        {
            s_penBrush = (Brush)Application.Current.Resources["Teal.Light"];

            // The closed figure runs (-5,-5) → (5,5) → (5,-5) → (-5,5), a crossed bow-tie shape
            // centred on the origin. Freezing it lets every instance reuse the same geometry
            // object.
            var slantedGeometry = new PathGeometry();
            slantedGeometry.Figures.Add(
                new PathFigure(
                    new Point(-5, -5),
                    new[]
                        {
                            new LineSegment(new Point(5, 5), true),
                            new LineSegment(new Point(5, -5), true),
                            new LineSegment(new Point(-5, 5), true),
                        },
                    true));
            slantedGeometry.Freeze();
            s_dragGeometry = slantedGeometry;
        }

        public ValueAxisMajorTickAdjustmentGizmo(
            PageObjectKey pageObjectKey,
            IScaleService scaleService,
            IUIManager uiManager,
            SyntaxNodeIdentifier identifier,
            Point minPoint,
            Point maxPoint,
            double minValue,
            double maxValue,
            double majorTick,
            ChartDirection chartDirection) : base(scaleService)
        {
            _minPoint = new AxisPoint(minPoint, minValue);
            _maxPoint = new AxisPoint(maxPoint, maxValue);
            _pageObjectKey = pageObjectKey;
            _uiManager = uiManager;
            _majorTick = majorTick;
            _chartDirection = chartDirection;

            // The annotation on the node's current state selects how a committed value is applied.
            // The value-axis branch captures the axis key in the closure.
            if (identifier.NodeKey.Current.Annotation is ValueAxisAnnotation valueAxisAnnotation)
            {
                var axisKey = valueAxisAnnotation.PlotSyntaxAnnotation.ValueAxisConfiguration.ValueAxisKey;

                _setMajorTick =
                    x =>
                    {
                        var process = new SetAxisMajorTickProcess(_pageObjectKey, axisKey, x);

                        // The process is wrapped in a RunProcessHistoryCommand and passed through
                        // Bake before it executes.
                        _uiManager.StatefulCommandHandlerContainer.Bake(new RunProcessHistoryCommand(process)).Execute();
                    };
            }
            else if (identifier.NodeKey.Current.Annotation is CategoryAxisAnnotation)
            {
                _setMajorTick =
                    x =>
                    {
                        var command = new SetValueCategoryAxisMajorTickHistoryCommand(_pageObjectKey, x);

                        _uiManager.StatefulCommandHandlerContainer.Bake(command).Execute();
                    };
            }
            else
            {
                throw new NotSupportedException();
            }

            // _labelRenderer draws the value label that stands in for the glyph during a drag.
            _labelRenderer = AxisPreviewLabelRenderer.From(_uiManager.Session.Pipeline, scaleService, pageObjectKey, identifier.NodeKey);

            // Order matters: CalculateBasePoint reads _minPoint, _maxPoint and _majorTick set
            // above, and CalculateMarkPoint reads _basePoint, so these two calls must stay after
            // those assignments and in this sequence.
            _basePoint = CalculateBasePoint();
            _tickPoint = CalculateMarkPoint();

            _interactionCanvas = new Canvas();

            var maxThumb = CreateThumb(_chartDirection);

            Canvas.SetLeft(maxThumb, _tickPoint.Position.X);
            Canvas.SetTop(maxThumb, _tickPoint.Position.Y);

            // The four drag events are subscribed through _listener with SubscribeWeak.
            _listener.SubscribeWeak(maxThumb.DragStarted, MaxThumbOnDragStarted);
            _listener.SubscribeWeak(maxThumb.DragCanceled, MaxThumbOnDragCanceled);
            _listener.SubscribeWeak(maxThumb.DragDelta, MaxThumbOnDragDelta);
            _listener.SubscribeWeak(maxThumb.DragCompleted, MaxThumbOnDragCompleted);

            _interactionCanvas.Children.Add(maxThumb);

            Child = _interactionCanvas;
        }

        public override string AutomationName => "ValueAxisMajorTickAdjustment";

        private AxisPoint CalculateBasePoint()
        {
            // Zero is used as the base when it lies on the axis. For example, min -20, max 100,
            // tick 25 gives base 0. With min -50, max 10, tick 25, the check below sees 0 + 25 >
            // 10, so the base falls back to -50.
            var basePointValue = Math.Max(_minPoint.Value, 0);

            // if the new tick is greater than the max, we shouldn't show it. Instead, just
            // put it back at the minimum
            if (basePointValue + _majorTick > _maxPoint.Value)
            {
                basePointValue = _minPoint.Value;
            }

            return PointForValue(basePointValue);
        }

        /// <summary>
        /// Calculates the step size of the major tick given the chart resolution (in pixels) and the distance from the tick to the zero point
        /// </summary>
        /// <param name="res">Chart resolution in pixels</param>
        /// <param name="dist">Distance from tick to zero point</param>
        private double CalculateMajorTickStep(double res, double dist)
        {
            // res is pixels per value unit, so dist / res converts a pixel distance into axis
            // units. The result is then snapped to a grid whose size depends on that value's own
            // decimal order, but never finer than one order below the current major tick. Example
            // with major tick 10 (majorOrder 1): step 37 gives order 1, factor 10 halved to 5, and
            // round(7.4)*5 = 35. Step 3.2 gives order 0, factor 1, result 3.
            var step = dist / res;

            var majorOrder = Math.Round(Math.Log10(_majorTick));
            var order = Math.Round(Math.Log10(step)) - 1;
            order = Math.Max(majorOrder - 1d, order);

            var factor = Math.Pow(10d, order);

            if (order >= majorOrder)
            {
                // eg:
                // steps are: 5, 10, 20, 40, 50, 100
                factor = factor / 2;
            }

            // Math.Round with no mode rounds midpoints to even, so 7.5 factors become 8 but 6.5
            // becomes 6.
            step = factor * Math.Round(step / factor);

            return step;
        }

        private AxisPoint CalculateMarkPoint()
        {
            // The mark sits exactly one current major tick beyond the base, which is where the
            // thumb is placed.
            var markPointValue = _basePoint.Value + _majorTick;

            return PointForValue(markPointValue);
        }

        private static DragThumb CreateThumb(ChartDirection chartDirection)
        {
            var thumb = new DragThumb();
            thumb.Width = 24;
            thumb.Height = 24;
            // The negative margin of half the size centres the 24×24 thumb on the point passed to
            // Canvas.SetLeft/SetTop.
            thumb.Margin = new Thickness(-12);

            if (chartDirection == ChartDirection.Vertical)
            {
                thumb.Cursor = Cursors.SizeNS;
            }
            else
            {
                thumb.Cursor = Cursors.SizeWE;
            }

            return thumb;
        }

        /// <summary>
        /// Draws the glyph at position: it is turned 90° on horizontal charts and shifted by offset
        /// along the axis. Every Push has a matching Pop, including the conditional rotate, so the
        /// context is restored for later drawing.
        /// </summary>
        private void DrawDragGraphics(
            DrawingContext drawingContext,
            double hairline,
            Point position,
            double offset)
        {
            var pen = new Pen(s_penBrush, hairline);

            drawingContext.PushTransform(new TranslateTransform(position.X, position.Y));

            if (_chartDirection == ChartDirection.Horizontal)
            {
                drawingContext.PushTransform(new RotateTransform(90));
            }

            drawingContext.PushTransform(new TranslateTransform(0, offset));

            drawingContext.DrawGeometry(Brushes.White, pen, s_dragGeometry);

            drawingContext.Pop();

            if (_chartDirection == ChartDirection.Horizontal)
            {
                drawingContext.Pop();
            }

            drawingContext.Pop();
        }

        private void MaxThumbOnDragCanceled(DragThumb sender, EventArgs args)
        {
            _previewTick = null;

            InvalidateVisual();
        }

        private void MaxThumbOnDragCompleted(DragThumb sender, DragThumbEventArgs args)
        {
            // If no preview exists, nothing is committed.
            if (!_previewTick.HasValue)
                return;

            // The committed value is the interval, not the absolute position. For example, base 0
            // and preview 35 sets the major tick to 35.
            var newValue = _previewTick.Value.Value - _basePoint.Value;

            _previewTick = null;

            InvalidateVisual();

            _setMajorTick(ModableValue<double>.Create(newValue, Dratanor.Dynamic.Settings.SettingMode.Design));
        }

        private void MaxThumbOnDragDelta(DragThumb sender, DragThumbEventArgs args)
        {
            // Only the pixel component along the axis direction matters: Y for vertical charts, X
            // for horizontal ones.
            var majorTickStart = _chartDirection == ChartDirection.Vertical ?
                _basePoint.Position.Y :
                _basePoint.Position.X;

            var majorTickEnd = _chartDirection == ChartDirection.Vertical ?
                _tickPoint.Position.Y :
                _tickPoint.Position.X;

            var delta = _chartDirection == ChartDirection.Vertical ?
                args.VerticalDelta :
                args.HorizontalDelta;

            // A zero major tick would make res divide by zero, so the preview jumps straight to
            // base + 1 at the unchanged tick position.
            if (_majorTick == 0)
            {
                _previewTick = new AxisPoint(_tickPoint.Position, _basePoint.Value + 1);
                InvalidateVisual();
                return;
            }

            // Example, vertical: base y 200, tick y 100, major tick 10 gives res = 10 px per unit.
            // A delta of -50 gives dist = 100 - 50 - 200 = -150. It is flipped to 150 because
            // screen Y grows downward. That snaps to 15.
            var res = Math.Abs(majorTickEnd - majorTickStart) / _majorTick;
            var dist = majorTickEnd + delta - majorTickStart;

            // flip the sign for vertical charts
            if (_chartDirection == ChartDirection.Vertical)
            {
                dist *= -1;
            }

            var minMajorTickSize = 5;   // Minimum distance from tick to zero point

            // Distances under 5 px are raised to 5, so the snapped step is computed from a small
            // positive distance rather than zero or a negative one.
            dist = Math.Max(dist, minMajorTickSize);
            var majorTickValue = CalculateMajorTickStep(res, dist);

            Point p;

            // The preview's pixel position follows the pointer, clamped, rather than the snapped
            // value. The label can therefore sit slightly off the exact pixel for its value. The
            // delta is added to the original tick position, not to the previous preview.
            if (_chartDirection == ChartDirection.Vertical)
            {
                // height of major tick cannot be lower than 5 px from zero point
                // and not bigger than baseline
                var y = _tickPoint.Position.Y + delta;
                // Smaller Y is further from the base on a vertical chart, so Min keeps the point
                // at least 5 px above the base.
                y = Math.Min(_basePoint.Position.Y - minMajorTickSize, y);

                p = new Point(_tickPoint.Position.X, y);
            }
            else
            {
                // width of major tick cannot be lower than 5 px from zero point
                // and not greater than base line
                var x = _tickPoint.Position.X + delta;
                x = Math.Max(_basePoint.Position.X + minMajorTickSize, x);
                p = new Point(x, _tickPoint.Position.Y);
            }

            _previewTick = new AxisPoint(p, _basePoint.Value + majorTickValue);
            InvalidateVisual();
        }

        private void MaxThumbOnDragStarted(DragThumb sender, EventArgs args)
        {
            // The preview starts at the current tick, so a label appears as soon as the drag
            // begins.
            _previewTick = _tickPoint;
            InvalidateVisual();
        }

        private AxisPoint PointForValue(double value)
        {
            // Linear interpolation between the two axis end points. For example, min (0,300) value
            // 0 and max (0,0) value 100: value 25 gives percent 0.25 and y = 0·0.25 + 300·0.75 =
            // 225.
            var percentOnAxis = (value - _minPoint.Value) / (_maxPoint.Value - _minPoint.Value);

            return new AxisPoint(
                new Point(_maxPoint.Position.X * percentOnAxis + _minPoint.Position.X * (1.0 - percentOnAxis),
                          _maxPoint.Position.Y * percentOnAxis + _minPoint.Position.Y * (1.0 - percentOnAxis)),
                value);
        }

        protected override void OnRender(DrawingContext drawingContext, Rect bounds)
        {
            var hairline = ScaleService.Hairline;

            // While a drag preview exists, only the value label is drawn; otherwise only the drag
            // glyph at the committed tick position is drawn.
            if (_previewTick is AxisPoint p)
            {
                _labelRenderer.DrawLabel(drawingContext, p.Position, p.Value);
            }
            else
            {
                DrawDragGraphics(drawingContext, hairline, _tickPoint.Position, 0);
            }
        }

        /// <summary>
        /// Immutable pair of a pixel position and its axis value. As a struct it can be held in a
        /// Nullable to represent "no preview".
        /// </summary>
        private struct AxisPoint
        {
            public AxisPoint(Point position,
                             double value)
            {
                Position = position;
                Value = value;
            }

            public Point Position { get; }
            public double Value { get; }
        }
    }
}
