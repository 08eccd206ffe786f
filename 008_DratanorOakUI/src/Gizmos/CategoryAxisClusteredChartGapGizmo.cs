/*
 * Draws and handles a pair of drag handles for setting the gap between bars in a clustered
 * category chart. The constructor copies the gap edges, gap size and bar size from the source's
 * clustered gap data and places two thumbs on a canvas. Thumb drags feed OnDragDelta, which moves
 * both edges symmetrically about the fixed midpoint, recomputes the bar size and repaints. Drag
 * start and end toggle the percentage label. On drag completion the gap is committed as a
 * percentage of bar size through the command container.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Events;
using Dratanor.Input;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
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
	public class CategoryAxisClusteredChartGapGizmo : GizmoBase, IHandleGizmo
	{
		/// <summary>
		/// Distance the gizmo extends past the axis: to the left for vertical charts, below for
		/// horizontal ones, so the handles sit in the room this opens up.
		/// </summary>
		private const double c_outside = 28;
		private readonly IStatefulCommandHandlerContainer _commands;
		private readonly ClusteredGapGizmoSource _gapGizmo;
		private readonly CategoryAxisGizmoSource _gizmoSource;
		private readonly Canvas _interactionCanvas = new Canvas();
		private double _barSize;
		/// <summary>
		/// Current gap width in layout units, kept centered on the source's midpoint by
		/// OnDragDelta.
		/// </summary>
		private double _gapAbsolute;
		private double _gapGizmo1Position;
		private double _gapGizmo2Position;
		private EventListener _listener;
		private bool _showLabel;

		public CategoryAxisClusteredChartGapGizmo(IScaleService scaleService, IStatefulCommandHandlerContainer commands, CategoryAxisGizmoSource gizmoSource) : base(scaleService)
		{
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));
			_gizmoSource = gizmoSource;
			_gapGizmo = gizmoSource.ClusteredGapGizmo;
			_gapGizmo1Position = _gapGizmo.Gizmo1Position;
			_gapGizmo2Position = _gapGizmo.Gizmo2Position;
			_gapAbsolute = _gapGizmo.OriginalSize;
			_barSize = _gapGizmo.SeriesBarSize;

			if (gizmoSource.ChartDirection == ChartDirection.Vertical)
				Margin = new Thickness(-c_outside, 0, 0, 0);
			else
				Margin = new Thickness(0, 0, 0, -c_outside);

			var thumb1 = CreateThumb(gizmoSource.ChartDirection, _gapGizmo1Position);
			_listener.SubscribeWeak(thumb1.DragDelta, Thumb1OnDragDelta);
			_listener.SubscribeWeak(thumb1.DragStarted, ThumbOnDragStarted);
			_listener.SubscribeWeak(thumb1.DragCanceled, ThumbOnDragCanceled);
			_listener.SubscribeWeak(thumb1.DragCompleted, ThumbOnDragCompleted);
			_interactionCanvas.Children.Add(thumb1);

			var thumb2 = CreateThumb(gizmoSource.ChartDirection, _gapGizmo2Position);
			_listener.SubscribeWeak(thumb2.DragDelta, Thumb2OnDragDelta);
			_listener.SubscribeWeak(thumb2.DragStarted, ThumbOnDragStarted);
			_listener.SubscribeWeak(thumb2.DragCanceled, ThumbOnDragCanceled);
			_listener.SubscribeWeak(thumb2.DragCompleted, ThumbOnDragCompleted);
			_interactionCanvas.Children.Add(thumb2);

			Child = _interactionCanvas;
		}

		/// <summary>
		/// Gap as a percentage of one bar; for example a gap of 10 with a bar size of 50 gives 20.
		/// </summary>
		private double GapPercentage => (_gapAbsolute / _barSize) * 100;

		public override string AutomationName => "CategoryAxisClusteredChartGap";

		/// <summary>
		/// The 24-unit thumb with a -12 margin is centered on its position: along the vertical axis
		/// at a fixed inset of 12 from the left, or along the horizontal axis 12 up from the
		/// bottom.
		/// </summary>
		private static DragThumb CreateThumb(ChartDirection chartDirection, double position)
		{
			var thumb = new DragThumb
			{
				Width = 24,
				Height = 24,
				Margin = new Thickness(-12),
			};

			if (chartDirection == ChartDirection.Vertical)
			{
				thumb.Cursor = Cursors.SizeNS;
				Canvas.SetLeft(thumb, 12);
				Canvas.SetTop(thumb, position);
			}
			else
			{
				thumb.Cursor = Cursors.SizeWE;
				Canvas.SetLeft(thumb, position);
				Canvas.SetBottom(thumb, 12);
			}

			return thumb;
		}

		/// <summary>
		/// Transform children apply in order: shift by half a unit, scale by the hairline (mirrored
		/// on one axis when flip is set), rotate to the chart direction, then move to the handle
		/// position.
		/// </summary>
		private void DrawDragGraphics(DrawingContext drawingContext, double hairline, Point position, bool flip)
		{
			var transformGroup = new TransformGroup();
			transformGroup.Children.Add(new TranslateTransform(0.5, 0.5));
			transformGroup.Children.Add(new ScaleTransform(-hairline, flip ? -hairline : hairline));
			transformGroup.Children.Add(new RotateTransform(_gizmoSource.ChartDirection == ChartDirection.Horizontal ? 90 : 180));
			transformGroup.Children.Add(new TranslateTransform(position.X, position.Y));

			drawingContext.PushTransform(transformGroup);
			drawingContext.DrawGeometry(GizmoBrushes.DragHandle, GizmoPens.White, GizmoGeometries.RangeDragHandle);
			drawingContext.Pop();
		}

		/// <summary>
		/// Draws a translucent band spanning the whole width from the near edge to 4 units inside
		/// the far edge, plus a darker 6-unit strip between offsets 4 and 10 on the far side.
		/// </summary>
		private void DrawDragRectangles(DrawingContext drawingContext, Rect bounds)
		{
			var p1 = GetNearPoint(_gapGizmo1Position, 0, bounds);
			var p2 = GetFarPoint(_gapGizmo2Position, 4, bounds);
			var p3 = GetFarPoint(_gapGizmo1Position, 10, bounds);
			var p4 = GetFarPoint(_gapGizmo2Position, 4, bounds);

			drawingContext.DrawRectangle(GizmoBrushes.SelectionOutlineTransparent, null, new Rect(p1, p2));
			drawingContext.DrawRectangle(GizmoBrushes.DarkerRangeBackground, null, new Rect(p3, p4));
		}

		/// <summary>
		/// Anchors the label at the midpoint between the two gap edges on the near side; the
		/// inverse scale keeps the text size fixed regardless of zoom.
		/// </summary>
		private void DrawLabel(DrawingContext drawingContext, Rect bounds)
		{
			var p1 = GetNearPoint(_gapGizmo1Position, 1, bounds);
			var p2 = GetNearPoint(_gapGizmo2Position, 1, bounds);

			drawingContext.PushTransform(new TranslateTransform((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2));
			drawingContext.PushTransform(new ScaleTransform(ScaleService.InverseScale, ScaleService.InverseScale));

			var pen = new Pen(GizmoBrushes.SelectionOutline, 1);
			var formattedText = new FormattedText(string.Format("{0}%", Math.Round(GapPercentage)), CultureInfo.CurrentUICulture,
				FlowDirection.LeftToRight, new Typeface("Segoe UI"), 11, Brushes.Black, 1);

			Rect innerBounds;

			// Vertical charts put the box to the left of the anchor, centered vertically;
			// horizontal charts put it just below, centered horizontally. The 6 and 2 paddings
			// match the text offset used in DrawText.
			if (_gizmoSource.ChartDirection == ChartDirection.Vertical) innerBounds = new Rect(-formattedText.Width - 6 - 6 - 2, -formattedText.Height / 2 - 2, formattedText.Width + 12, formattedText.Height + 4);
			else innerBounds = new Rect(-formattedText.Width / 2 - 6, 2, formattedText.Width + 12, formattedText.Height + 4);

			// The half-unit offsets align the 1-unit pen strokes with pixel edges.
			var guidelineSet = new GuidelineSet(
				new[] { 0.5, innerBounds.Left + 0.5, innerBounds.Right + 0.5 },
				new[] { 0.5, innerBounds.Top + 0.5, innerBounds.Bottom + 0.5 });
			drawingContext.PushGuidelineSet(guidelineSet);

			drawingContext.DrawLine(pen, innerBounds.Center(), new Point(0, 0));
			drawingContext.DrawGeometry(Brushes.White, pen, new RectangleGeometry(innerBounds, 2, 2));
			drawingContext.DrawText(formattedText, new Point(innerBounds.X + 6, innerBounds.Y + 2));

			// Three pops undo the guideline set and the two transforms pushed above.
			drawingContext.Pop();
			drawingContext.Pop();
			drawingContext.Pop();
		}

		/// <summary>
		/// Far side is the left edge for vertical charts and the bottom edge for horizontal ones,
		/// moved inward by offset.
		/// </summary>
		private Point GetFarPoint(double position, double offset, Rect bounds)
		{
			if (_gizmoSource.ChartDirection == ChartDirection.Vertical)
				return new Point(bounds.Left + offset, position);

			return new Point(position, bounds.Bottom - offset);
		}

		/// <summary>
		/// Near side is the right edge for vertical charts and the top edge for horizontal ones,
		/// moved inward by offset.
		/// </summary>
		private Point GetNearPoint(double position, double offset, Rect bounds)
		{
			if (_gizmoSource.ChartDirection == ChartDirection.Vertical)
				return new Point(bounds.Right - offset, position);

			return new Point(position, bounds.Top + offset);
		}

		/// <summary>
		/// Each edge moves by half the drag, or a tenth of it while Alt is held, for finer control.
		/// </summary>
		private void OnDragDelta(double delta)
		{
			if (ModifierKey.GetCurrent().IsAlt) delta /= 10.0;
			else delta /= 2.0;

			// Caps the gap at 90% of an even share of the category, so bars keep a positive width.
			var barSizeMax = _gizmoSource.GapGizmo!.InitialCategorySize / _gapGizmo.BarCount * 0.9;

			// Both edges start from the source's positions, and a positive delta moves them toward
			// each other.
			var p1 = _gapGizmo.Gizmo1Position + delta;
			var p2 = _gapGizmo.Gizmo2Position - delta;

			_gapAbsolute = p2 - p1;
			_gapAbsolute = MathUtility.Clamp(_gapAbsolute, 0, barSizeMax);
			_gapGizmo1Position = _gapGizmo.GizmoMidPosition - (_gapAbsolute / 2);
			_gapGizmo2Position = _gapGizmo.GizmoMidPosition + (_gapAbsolute / 2);
			// Bar size is whatever the category has left after BarCount - 1 gaps, split evenly
			// across the bars.
			_barSize = (_gizmoSource.GapGizmo!.InitialCategorySize - _gapAbsolute * (_gapGizmo.BarCount - 1)) / _gapGizmo.BarCount;

			// Without Alt, the bar size is recomputed so the gap percentage lands on a multiple of
			// 5. Example: category 100, 2 bars, gap 10 gives bar size 45 and 22.2%, which rounds
			// to 20%, so bar size becomes 50.
			if (!ModifierKey.GetCurrent().IsAlt && _gapAbsolute > 0)
			{
				var perc = Math.Round((_gapAbsolute / _barSize) * 100 / 5) * 5;
				_barSize = _gapAbsolute / perc * 100;
			}

			InvalidateVisual();
		}

		private void Thumb1OnDragDelta(DragThumb sender, DragThumbEventArgs args)
		{
			var delta = _gizmoSource.ChartDirection == ChartDirection.Vertical ? args.VerticalDelta : args.HorizontalDelta;
			OnDragDelta(delta);
		}

		private void Thumb2OnDragDelta(DragThumb sender, DragThumbEventArgs args)
		{
			var delta = _gizmoSource.ChartDirection == ChartDirection.Vertical ? args.VerticalDelta : args.HorizontalDelta;
			// The second thumb lies on the opposite side of the midpoint, so its delta is negated.
			// Dragging either thumb away from the midpoint then widens the gap.
			OnDragDelta(-delta);
		}

		private void ThumbOnDragCanceled(DragThumb sender, EventArgs args)
		{
			_showLabel = false;
			InvalidateVisual();
		}

		private void ThumbOnDragCompleted(DragThumb sender, DragThumbEventArgs args)
		{
			_showLabel = false;
			InvalidateVisual();

			// The committed value is the percentage of bar width, marked relative (a percentage) so it
			// takes precedence over the automatic gap size.
			var command = new SetClusteredChartGapValueCommand(
				ModableValue<double, SizeSettingMode>.Create(GapPercentage, SizeSettingMode.Relative),
				_gapGizmo.PlotKey);

			_commands.Bake(command).Execute();
		}

		private void ThumbOnDragStarted(DragThumb sender, EventArgs args)
		{
			_showLabel = true;
			InvalidateVisual();
		}

		/// <summary>
		/// Snaps rendering to both gap edges along the axis and to the two bounds across it.
		/// </summary>
		protected override void FillGuidelines(GuidelineSet guidelines, Rect bounds)
		{
			if (_gizmoSource.ChartDirection == ChartDirection.Vertical)
			{
				guidelines.GuidelinesY.Add(_gapGizmo1Position);
				guidelines.GuidelinesY.Add(_gapGizmo2Position);
				guidelines.GuidelinesX.Add(bounds.Left);
				guidelines.GuidelinesX.Add(bounds.Right);
			}
			else
			{
				guidelines.GuidelinesX.Add(_gapGizmo1Position);
				guidelines.GuidelinesX.Add(_gapGizmo2Position);
				guidelines.GuidelinesY.Add(bounds.Top);
				guidelines.GuidelinesY.Add(bounds.Bottom);
			}
		}

		/// <summary>
		/// Handles draw over the rectangles, and the label is drawn last and only while a drag is
		/// in progress.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext, Rect bounds)
		{
			DrawDragRectangles(drawingContext, bounds);
			DrawDragGraphics(drawingContext, ScaleService.Hairline, GetFarPoint(_gapGizmo2Position, 7, bounds), true);
			DrawDragGraphics(drawingContext, ScaleService.Hairline, GetFarPoint(_gapGizmo1Position, 7, bounds), false);
			if (_showLabel) DrawLabel(drawingContext, bounds);
		}
	}
}
