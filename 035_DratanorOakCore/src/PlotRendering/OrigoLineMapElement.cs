/*
 * Represents the origin line of a plot as a gridline element drawn as one straight line from Start
 * to End, with style, z-order and node path taken from its gridline visual.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library;

namespace Dratanor.Oak.Core.PlotRendering;

public class OrigoLineMapElement : IGridlineMapElement
{
	public OrigoLineMapElement(GridlineVisual origoline, Point start, Point end, ChartDirection chartDirection)
	{
		Origoline = origoline;
		ChartDirection = chartDirection;
		Start = start.ValidateArgument();
		End = end.ValidateArgument();
	}

	public Rectangle BoundingBox => Bounds;

	public Rectangle Bounds
	{
		get
		{
			// The box spans both endpoints and grows by half the line thickness, so a thickness of
			// 2 adds 1 on each side.
			Span<Point> points = [Start, End];

			return Rectangle
				.From(points)
				.Inflate(Origoline.LineThickness / 2);
		}
	}

	public ChartDirection ChartDirection { get; }
	public Point End { get; }
	public Double LineThickness => Origoline.LineThickness;
	public ISyntaxNodePath NodePath => Origoline.NodePath;
	public GridlineVisual Origoline { get; }

	public IEnumerable<Rectangle> Primitives
	{
		get
		{
			return [];
		}
	}

	public Point Start { get; }
	public Int32 ZOrder => Origoline.ZOrder;

	/// <summary>
	/// Matches any origin line that has an equal node path.
	/// </summary>
	public bool IsSame(ICollidablePlotElement other)
	{
		return other is OrigoLineMapElement otherImpl && otherImpl.NodePath == NodePath;
	}

	public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
	{
		// Both endpoints are shifted by offset and drawn with flat caps and the visual's dash
		// style.
		yield return new LineArtifact(Start + offset, End + offset, Origoline.ZOrder, Origoline.LineDashStyle, Origoline.LineThickness, Origoline.LineColor, LineCap.Flat, LineCap.Flat);
	}
}
