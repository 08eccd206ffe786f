/*
 * Builds a collidable element for an axis break annotation, with a rectangle derived from the
 * points of the break shapes. Create computes those bounds before calling the private constructor,
 * which only stores them together with the value axis, origin, direction and space size.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public class AxisBreakMapElement : ICollidablePlotElement
{
	public static AxisBreakMapElement Create(SyntaxNodePath<AxisBreakAnnotation> axisBreakNode, ImmutableArray<AxisBreakData> axisBreakData, ChartDirection chartDirection, Rectangle spaceBounds, IValueAxis valueAxis, Double origin)
	{
		return new AxisBreakMapElement(CalculateBounds(axisBreakData, spaceBounds, chartDirection), axisBreakNode, axisBreakData, chartDirection, spaceBounds.Size, valueAxis, origin);
	}

	private AxisBreakMapElement(Rectangle bounds, SyntaxNodePath<AxisBreakAnnotation> axisBreakNode, ImmutableArray<AxisBreakData> axisBreakData, ChartDirection chartDirection, Size spaceSize, IValueAxis valueAxis, Double origin)
	{
		AxisBreakNode = axisBreakNode;
		AxisBreakData = axisBreakData;
		Bounds = bounds;
		ChartDirection = chartDirection;
		SpaceSize = spaceSize;
		ValueAxis = valueAxis;
		Origin = origin;
	}

	public ImmutableArray<AxisBreakData> AxisBreakData { get; }
	public SyntaxNodePath<AxisBreakAnnotation> AxisBreakNode { get; }
	public Rectangle BoundingBox => Bounds;
	public Rectangle Bounds { get; }
	public ChartDirection ChartDirection { get; }
	public Double Origin { get; }
	public IEnumerable<Rectangle> Primitives
	{
		get
		{
			yield return Bounds;
		}
	}
	public Size SpaceSize { get; }
	public IValueAxis ValueAxis { get; }

	/// <summary>
	/// Uses reference equality, so only this exact instance counts as the same element.
	/// </summary>
	public bool IsSame(ICollidablePlotElement other)
	{
		return other == this;
	}

	private static Rectangle CalculateBounds(ImmutableArray<AxisBreakData> axisBreakData, Rectangle spaceBounds, ChartDirection chartDirection)
	{
		using var breakItr = axisBreakData.Select(x => x.PlotBreak).GetEnumerator();
		// An empty break list has no points to measure, so it is rejected with
		// ArgumentOutOfRangeException.
		if (!breakItr.MoveNext())
		{
			throw new ArgumentOutOfRangeException(nameof(axisBreakData));
		}

		Span<Point> points = stackalloc Point[4];

		var first = breakItr.Current;
		first.WritePoints(points);
		Point maximum = points[0];
		Point minimum = points[0];

		// The enumerator already sits on the first break, so a do-while scans that break before
		// moving on.
		do
		{
			var next = breakItr.Current;
			next.WritePoints(points);
			foreach (Point curveItrPoint in points)
			{
				// maximum tracks the point with the largest X, and on a near tie in X the point
				// with the smaller or equal Y wins; minimum mirrors this with the smallest X and
				// the larger Y.
				if (curveItrPoint.X > maximum.X || (curveItrPoint.X.IsCloseTo(maximum.X) && curveItrPoint.Y.IsLessThanOrCloseTo(maximum.Y)))
				{
					maximum = curveItrPoint;
				}

				if (curveItrPoint.X < minimum.X || (curveItrPoint.X.IsCloseTo(minimum.X) && curveItrPoint.Y.IsGreaterThanOrCloseTo(minimum.Y)))
				{
					minimum = curveItrPoint;
				}
			}
		}
		while (breakItr.MoveNext());

		// Horizontal charts get a full-width band starting at maximum.Y with height |minimum.Y −
		// maximum.Y|; other charts get a full-height band from minimum.X, so extremes at X 40 and
		// 70 give X 40 and width 30.
		return chartDirection == ChartDirection.Horizontal
			? new Rectangle(spaceBounds.X, maximum.Y, spaceBounds.Width, Math.Abs(minimum.Y - maximum.Y))
			: new Rectangle(minimum.X, spaceBounds.Y, maximum.X - minimum.X, spaceBounds.Height);
	}
}
