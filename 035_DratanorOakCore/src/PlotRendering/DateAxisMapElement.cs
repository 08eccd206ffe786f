/*
 * Describes a date category axis and renders it as line artifacts: an optional baseline between
 * the two baseline points, then one short line for each tick. Position, tick direction and tick
 * base all depend on whether the chart direction is horizontal. Primitives is empty, so the axis
 * offers no collision rectangles, and identity is decided by node path.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;
using Dratanor.Library;

namespace Dratanor.Oak.Core.PlotRendering;

public class DateAxisMapElement : IAxisMapElement
{
	public DateAxisMapElement(ISyntaxNodePath nodePath, DateCategoryAxis dateAxis, Point baselineMinPoint, Point baselineMaxPoint, Rectangle bounds, ChartDirection chartDirection, IDateAxisVisual axisVisual, Double thickness, ImmutableArray<Tick> ticks, GapGizmoData gapGizmo, ClusteredGapGizmoData clusteredGapGizmo)
	{
		NodePath = nodePath;
		DateAxis = dateAxis;
		BaselineMinPoint = baselineMinPoint.ValidateArgument(nameof(baselineMinPoint));
		BaselineMaxPoint = baselineMaxPoint.ValidateArgument(nameof(baselineMaxPoint));
		Bounds = bounds.ValidateArgument();
		ChartDirection = chartDirection;
		AxisVisual = axisVisual;
		Thickness = thickness;
		Ticks = ticks;
		GapGizmo = gapGizmo;
		ClusteredGapGizmo = clusteredGapGizmo;
	}

	IAxisVisual IAxisMapElement.AxisVisual => AxisVisual;
	public ChartLabel AxisTitle => AxisVisual.AxisTitle;
	public IDateAxisVisual AxisVisual { get; }
	public Point BaselineMaxPoint { get; }
	public Point BaselineMinPoint { get; }
	public Rectangle BoundingBox => Bounds;
	public Rectangle Bounds { get; }
	public ChartDirection ChartDirection { get; }
	public ClusteredGapGizmoData ClusteredGapGizmo { get; }
	public DateCategoryAxis DateAxis { get; }
	public GapGizmoData GapGizmo { get; }
	public Double LineThickness => AxisVisual.Style.LineThickness;
	/// <summary>
	/// LineVisible reads the Thickness field, while Render checks the style's line thickness.
	/// </summary>
	public bool LineVisible => Thickness > 0;
	public ISyntaxNodePath NodePath { get; }

	public Position Position
	{
		get
		{
			// Horizontal charts put the axis at the bottom, and every other direction puts it on
			// the left.
			return ChartDirection != ChartDirection.Horizontal
				? Position.Left
				: Position.Bottom;
		}
	}

	public IEnumerable<Rectangle> Primitives
	{
		get
		{
			return [];
		}
	}

	public Double Thickness { get; }
	public ImmutableArray<Tick> Ticks { get; }

	public bool IsSame(ICollidablePlotElement other)
	{
		return other is DateAxisMapElement otherImpl && otherImpl.NodePath == NodePath;
	}

	public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
	{
		// The baseline is drawn with square caps only when the style thickness is above zero;
		// ticks are emitted either way.
		if (AxisVisual.Style.LineThickness.GreaterThan(0d))
		{
			yield return new LineArtifact(BaselineMinPoint + offset, BaselineMaxPoint + offset, AxisVisual.Style.ZOrder, Line.Solid, AxisVisual.Style.LineThickness, AxisVisual.Style.LineColor, LineCap.Square, LineCap.Square);
		}

		var tickDirection = ChartDirection == ChartDirection.Horizontal
			? Vector.Right
			: Vector.Down;

		var normalTickDirection = tickDirection.ClockwiseOrthogonal();

		var tickBase = offset + (Vector)BaselineMinPoint * (ChartDirection == ChartDirection.Horizontal ? Vector.Down : Vector.Right);

		foreach (var tick in Ticks)
		{
			// A horizontal tick with Position 50 and Length 6 starts 50 units right of tickBase
			// and ends 6 units along the clockwise normal.
			var min = tickBase + tick.Position * tickDirection;
			var max = min + normalTickDirection * tick.Length;

			// Ticks use a flat cap at their start on the axis and a square cap at the free end.
			yield return new LineArtifact((Point)min, (Point)max, AxisVisual.Style.ZOrder, Line.Solid, AxisVisual.Style.LineThickness, AxisVisual.Style.LineColor, LineCap.Flat, LineCap.Square);
		}
	}

	/// <summary>
	/// Position is the distance along the axis from tickBase, and Length is how far the tick
	/// extends along the normal.
	/// </summary>
	public record Tick(Double Position, Double Length);
}
