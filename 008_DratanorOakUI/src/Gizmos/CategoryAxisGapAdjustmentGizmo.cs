/*
 * Shows two drag thumbs on a category axis that set the gap between category columns, and draws
 * the matching handles, shaded bands and a percentage label while a drag runs. Both thumbs feed
 * one handler, OnDragDelta, which moves the two handle positions symmetrically about the midpoint
 * taken from the GapGizmoSource and recomputes the column width. The positions and width live in
 * shared fields that OnRender and FillGuidelines read after each InvalidateVisual. Drag start
 * turns the label on, and cancel or completion turns it off again. Only completion turns the final
 * width into a relative column percentage, builds a SetCategoryAxisGapCommand from it and executes
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Events;
using Dratanor.Input;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.Scaling;
using Dratanor.Dynamic.Settings;
using ModifierKey = Dratanor.Input.ModifierKey;

namespace Dratanor.Oak.UI.Gizmos
{
    public class CategoryAxisGapAdjustmentGizmo : GizmoBase, IHandleGizmo
    {
        /// <summary>
        /// Distance in layout units that the negative Margin pushes the element out past its left
        /// edge (vertical charts) or its bottom edge (horizontal charts).
        /// </summary>
        private const double c_outside = 20.0;
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly CategoryAxisGizmoSource _gizmoSource;
        private readonly Canvas _interactionCanvas;

        private readonly PageObjectKey _pageObjectKey;

        /// <summary>
        /// Column width in axis units. It starts at the source's InitialCategorySize, is recomputed
        /// on every drag delta, and is the value that both the label and the baked command are
        /// derived from.
        /// </summary>
        private double _columnWidth;
        private double _gapGizmo1Position;
        private double _gapGizmo2Position;
        private GapGizmoSource _gapGizmo;
        private EventListener _listener;
        private bool _showLabel;

        public CategoryAxisGapAdjustmentGizmo(PageObjectKey pageObjectKey,
            IScaleService scaleService,
            IStatefulCommandHandlerContainer commands,
            CategoryAxisGizmoSource gizmoSource)
            : base(scaleService)
        {
            _gizmoSource = gizmoSource;
            _gapGizmo = gizmoSource.GapGizmo;
            _pageObjectKey = pageObjectKey;
            _commands = commands;

            _interactionCanvas = new Canvas();

            // Working copies of the source values. Drag handlers overwrite these fields, while the
            // values on _gapGizmo stay as they were and serve as the reference for every delta.
            _columnWidth = _gapGizmo.InitialCategorySize;
            _gapGizmo1Position = _gapGizmo.Gizmo1Position;
            _gapGizmo2Position = _gapGizmo.Gizmo2Position;

            if (gizmoSource.ChartDirection == ChartDirection.Vertical)
            {
                Margin = new Thickness(-c_outside, 0, 0, 0);
            }
            else
            {
                Margin = new Thickness(0, 0, 0, -c_outside);
            }

            // Each thumb starts at the handle position it controls. Both thumbs share the start,
            // cancel and completion handlers, and only their delta handlers differ.
            var thumb1 = CreateThumb(gizmoSource.ChartDirection, _gapGizmo1Position);
            var thumb2 = CreateThumb(gizmoSource.ChartDirection, _gapGizmo2Position);

            _listener.SubscribeWeak<DragThumb, DragThumbEventArgs>(thumb1.DragDelta, Thumb1OnDragDelta);
            _listener.SubscribeWeak<DragThumb, DragThumbEventArgs>(thumb2.DragDelta, Thumb2OnDragDelta);
            _listener.SubscribeWeak<DragThumb, EventArgs>(thumb1.DragStarted, ThumbOnDragStarted);
            _listener.SubscribeWeak<DragThumb, EventArgs>(thumb2.DragStarted, ThumbOnDragStarted);
            _listener.SubscribeWeak<DragThumb, EventArgs>(thumb1.DragCanceled, ThumbOnDragCanceled);
            _listener.SubscribeWeak<DragThumb, EventArgs>(thumb2.DragCanceled, ThumbOnDragCanceled);
            _listener.SubscribeWeak<DragThumb, DragThumbEventArgs>(thumb1.DragCompleted, ThumbOnDragCompleted);
            _listener.SubscribeWeak<DragThumb, DragThumbEventArgs>(thumb2.DragCompleted, ThumbOnDragCompleted);

            _interactionCanvas.Children.Add(thumb1);
            _interactionCanvas.Children.Add(thumb2);

            Child = _interactionCanvas;
        }

        /// <summary>
        /// Column width as a whole-number percentage of the widest possible category. For example,
        /// a width of 60 with MaxCategorySize 80 gives Math.Round(75) = 75.
        /// </summary>
        private double ColumnPercentage => Math.Round(_columnWidth / _gapGizmo.MaxCategorySize * 100);

        public override string AutomationName => "CategoryAxisGapAdjustment";

        /// <summary>
        /// Creates a 24×24 thumb with a -12 margin, so the thumb is centred on its Canvas
        /// coordinate. In a vertical chart it sits at x 12 and y position. In a horizontal chart it
        /// sits at x position and 12 up from the bottom, with a resize cursor along the axis.
        /// </summary>
        private static DragThumb CreateThumb(ChartDirection chartDirection, double position)
        {
            var dragThumb = new DragThumb
            {
                Width = 24,
                Height = 24,
                Margin = new Thickness(-12),
            };

            if (chartDirection == ChartDirection.Vertical)
            {
                dragThumb.Cursor = Cursors.SizeNS;
                Canvas.SetLeft(dragThumb, 12);
                Canvas.SetTop(dragThumb, position);
            }
            else
            {
                dragThumb.Cursor = Cursors.SizeWE;
                Canvas.SetLeft(dragThumb, position);
                Canvas.SetBottom(dragThumb, 12);
            }


            return dragThumb;
        }

        /// <summary>
        /// The transforms in a WPF TransformGroup apply in order. The handle geometry is first
        /// nudged by half a unit, then scaled by the hairline and mirrored on X (and also on Y when
        /// flip is true), then rotated to match the chart direction, and finally moved to position.
        /// </summary>
        private void DrawDragGraphics(DrawingContext drawingContext, double hairline, Point position, bool flip)
        {
            var group = new TransformGroup();
            group.Children.Add(new TranslateTransform(0.5, 0.5));
            group.Children.Add(new ScaleTransform(-hairline, flip ? -hairline : hairline));
            group.Children.Add(new RotateTransform(_gizmoSource.ChartDirection == ChartDirection.Horizontal ? 90 : 180));
            group.Children.Add(new TranslateTransform(position.X, position.Y));
            drawingContext.PushTransform(group);
            drawingContext.DrawGeometry(
                GizmoBrushes.DragHandle,
                GizmoPens.White,
                GizmoGeometries.RangeDragHandle);
            drawingContext.Pop();
        }

        /// <summary>
        /// Draws two bands between the handle positions. The first runs from the near edge to 4 in
        /// from the far edge. The second is darker and runs from 10 in from the far edge to 4 in
        /// from the far edge.
        /// </summary>
        private void DrawDragRectangles(DrawingContext drawingContext, Rect bounds)
        {
            var nearPoint = GetNearPoint(_gapGizmo1Position, 0, bounds);
            var farPoint = GetFarPoint(_gapGizmo2Position, 4, bounds);

            var nearPoint2 = GetFarPoint(_gapGizmo1Position, 10, bounds);
            var farPoint2 = GetFarPoint(_gapGizmo2Position, 4, bounds);

            drawingContext.DrawRectangle(
                GizmoBrushes.SelectionOutlineTransparent,
                null,
                new Rect(nearPoint, farPoint));

            drawingContext.DrawRectangle(
                GizmoBrushes.DarkerRangeBackground,
                null,
                new Rect(nearPoint2, farPoint2));
        }

        /// <summary>
        /// Anchors the label halfway between the two handle positions, one unit in from the near
        /// edge. The inverse scale keeps the text and box at a fixed on-screen size whatever the
        /// zoom.
        /// </summary>
        private void DrawLabel(DrawingContext drawingContext, Rect bounds)
        {
            var position1 = GetNearPoint(_gapGizmo1Position, 1, bounds);
            var position2 = GetNearPoint(_gapGizmo2Position, 1, bounds);

            drawingContext.PushTransform(new TranslateTransform((position1.X + position2.X) / 2, (position1.Y + position2.Y) / 2));
            drawingContext.PushTransform(new ScaleTransform(ScaleService.InverseScale, ScaleService.InverseScale));
            var leaderPen = new Pen(GizmoBrushes.SelectionOutline, 1);

            // The label shows the gap as a percentage of the column width, not of the category.
            // For example, with MaxCategorySize 80 and _columnWidth 60 it shows (80 − 60) / 60 ×
            // 100 ≈ 33%.
            var gapPercentage = Math.Round((_gapGizmo.MaxCategorySize - _columnWidth) / (_columnWidth) * 100);

            var formattedText = new FormattedText(
                $"{gapPercentage}%",
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Segoe UI"),
                    FontStyles.Normal,
                    FontWeights.Normal,
                    FontStretches.Normal),
                11,
                Brushes.Black,
                1.0);

            // In a vertical chart the box sits to the left of the anchor, and its right edge is 2
            // units short of it. In a horizontal chart the box is centred horizontally and starts
            // 2 units below the anchor. Both boxes pad the text by 6 horizontally and 2
            // vertically.
            Rect baseRect;
            if (_gizmoSource.ChartDirection == ChartDirection.Vertical)
            {
                baseRect = new Rect(
                    -formattedText.Width - 12 - 2,
                    -formattedText.Height / 2 - 2,
                    formattedText.Width + 12,
                    formattedText.Height + 4);
            }
            else
            {
                baseRect = new Rect(
                    -formattedText.Width / 2 - 6,
                    2,
                    formattedText.Width + 12,
                    formattedText.Height + 4);
            }

            // Snaps the origin and the box edges to half-unit guidelines, so the leader line and
            // the 1-unit outline render crisply.
            var set = new GuidelineSet(
                new[] { 0.5d, baseRect.Left + 0.5, baseRect.Right + 0.5 },
                new[] { 0.5d, baseRect.Top + 0.5, baseRect.Bottom + 0.5 });

            drawingContext.PushGuidelineSet(set);

            drawingContext.DrawLine(leaderPen, baseRect.Center(), new Point(0, 0));

            drawingContext.DrawGeometry(
                Brushes.White,
                leaderPen,
                new RectangleGeometry(
                    baseRect,
                    2,
                    2));

            // There are three pops because three things were pushed: the guideline set, the scale
            // and the translation.
            drawingContext.DrawText(formattedText, new Point(baseRect.X + 6, baseRect.Y + 2));

            drawingContext.Pop();
            drawingContext.Pop();
            drawingContext.Pop();
        }

        /// <summary>
        /// Returns the point for position on the far edge of bounds, moved offset units inward.
        /// That edge is the bottom in a horizontal chart and the left in a vertical one.
        /// </summary>
        private Point GetFarPoint(double position, double offset, Rect bounds)
        {
            if (_gizmoSource.ChartDirection != ChartDirection.Vertical)
            {
                return new Point(position, bounds.Bottom - offset);
            }

            return new Point(bounds.Left + offset, position);
        }

        /// <summary>
        /// Counterpart to GetFarPoint that uses the near edge: the top in a horizontal chart and
        /// the right in a vertical one.
        /// </summary>
        private Point GetNearPoint(double position, double offset, Rect bounds)
        {
            if (_gizmoSource.ChartDirection != ChartDirection.Vertical)
            {
                return new Point(position, bounds.Top + offset);
            }

            return new Point(bounds.Right - offset, position);
        }

        /// <summary>
        /// Each delta is added to the source's original handle positions, not to the current
        /// fields. Handle 1 moves by +delta and handle 2 by −delta, so the two stay symmetric about
        /// GizmoMidPosition.
        /// </summary>
        private void OnDragDelta(double delta)
        {
            var movementDelta1 = _gapGizmo.Gizmo1Position + delta;
            var movementDelta2 = _gapGizmo.Gizmo2Position - delta;

            // Worked example: mid 100 and MaxCategorySize 80 give firstColumnLeft 60,
            // secondColumnRight 140 and halfMaxColumnSize 40. Handle 1 is then kept within [70,
            // 100] and handle 2 within [100, 130].
            var firstColumnLeft = _gapGizmo.GizmoMidPosition - _gapGizmo.MaxCategorySize / 2;
            var secondColumnRight = _gapGizmo.GizmoMidPosition + _gapGizmo.MaxCategorySize / 2;
            var halfMaxColumnSize = _gapGizmo.MaxCategorySize / 2;

            _gapGizmo1Position =
                movementDelta1.Clamp(firstColumnLeft + halfMaxColumnSize / 4, _gapGizmo.GizmoMidPosition);

            _gapGizmo2Position =
                movementDelta2.Clamp(_gapGizmo.GizmoMidPosition, secondColumnRight - halfMaxColumnSize / 4);

            // With Alt held, the width follows the drag freely. Both branches clamp the width to
            // between a quarter of MaxCategorySize and the full MaxCategorySize (20 to 80 in the
            // example above).
            if (ModifierKey.GetCurrent().IsAlt)
            {
                _columnWidth = _gapGizmo.InitialCategorySize + delta * 2;
                _columnWidth = _columnWidth.Clamp(halfMaxColumnSize / 2, secondColumnRight - firstColumnLeft);
            }
            else
            {
                // Without Alt, the gap ratio (max / width − 1) is snapped to multiples of 5% and
                // the width is rebuilt from it. For example, with max 80, initial 60 and delta −4,
                // the candidate is 52 and the ratio is 0.538. That rounds to 55%, so the width
                // becomes 80 / 1.55 ≈ 51.6.
                var candidateColumnWidth = _gapGizmo.InitialCategorySize + delta * 2;
                var ratio = _gapGizmo.MaxCategorySize / candidateColumnWidth - 1;
                var percentageRatio = Math.Round(ratio * 100 / 5) * 5;
                _columnWidth = 1 / ((percentageRatio / 100 + 1) / _gapGizmo.MaxCategorySize);
                _columnWidth = _columnWidth.Clamp(halfMaxColumnSize / 2, secondColumnRight - firstColumnLeft);
            }

            InvalidateVisual();
        }

        /// <summary>
        /// A drag on thumb 1 goes straight through as the delta along the chart direction.
        /// </summary>
        private void Thumb1OnDragDelta(DragThumb sender, DragThumbEventArgs args)
        {
            var delta = _gizmoSource.ChartDirection == ChartDirection.Vertical
                ? args.VerticalDelta
                : args.HorizontalDelta;

            OnDragDelta(delta);
        }

        private void Thumb2OnDragDelta(DragThumb sender, DragThumbEventArgs args)
        {
            var delta = _gizmoSource.ChartDirection == ChartDirection.Vertical
                ? args.VerticalDelta
                : args.HorizontalDelta;

            // The delta is negated because OnDragDelta subtracts it from handle 2's position.
            // Dragging thumb 2 by +d therefore moves handle 2 by +d, and handle 1 mirrors it by
            // −d.
            OnDragDelta(-delta);
        }

        private void ThumbOnDragCanceled(DragThumb sender, EventArgs args)
        {
            _showLabel = false;
            InvalidateVisual();
        }

        /// <summary>
        /// Hides the label, then commits _columnWidth as a relative ColumnPercentage for the plot.
        /// The command is baked through the container and executed once per completed drag.
        /// </summary>
        private void ThumbOnDragCompleted(DragThumb sender, DragThumbEventArgs args)
        {
            _showLabel = false;
            InvalidateVisual();

            var command = _commands.Bake(new SetCategoryAxisGapCommand(
                _pageObjectKey,
                _gapGizmo.PlotKey,
                ModableValue<double, SizeSettingMode>.Create(
                    ColumnPercentage,
                    SizeSettingMode.Relative)));

            command.Execute();
        }

        private void ThumbOnDragStarted(DragThumb sender, EventArgs args)
        {
            _showLabel = true;
            InvalidateVisual();
        }

        /// <summary>
        /// Adds guidelines at both handle positions along the axis and at the two bounds edges
        /// across it, so the bands and handles snap to pixels.
        /// </summary>
        protected override void FillGuidelines(GuidelineSet guidelines, Rect bounds)
        {
            if (_gizmoSource.ChartDirection == ChartDirection.Vertical)
            {
                guidelines.GuidelinesY.Add(_gapGizmo1Position);
                guidelines.GuidelinesY.Add(_gapGizmo2Position);

                guidelines.GuidelinesX.Add(bounds.Left);
                guidelines.GuidelinesX.Add(bounds.Right);

                return;
            }

            guidelines.GuidelinesX.Add(_gapGizmo1Position);
            guidelines.GuidelinesX.Add(_gapGizmo2Position);

            guidelines.GuidelinesY.Add(bounds.Top);
            guidelines.GuidelinesY.Add(bounds.Bottom);
        }

        /// <summary>
        /// The bands are drawn first so the handles paint over them. Each handle sits 7 units in
        /// from the far edge, and the two are mirrored by the flip flag. The label is drawn only
        /// between drag start and completion or cancel.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext, Rect bounds)
        {
            DrawDragRectangles(drawingContext, bounds);
            DrawDragGraphics(drawingContext, ScaleService.Hairline, GetFarPoint(_gapGizmo2Position, 7, bounds), true);
            DrawDragGraphics(drawingContext, ScaleService.Hairline, GetFarPoint(_gapGizmo1Position, 7, bounds), false);

            if (_showLabel)
            {
                DrawLabel(drawingContext, bounds);
            }
        }
    }
}
