/*
 * Builds the bottom category axis for a Mekko chart and renders it as a base line plus optional
 * tick marks. Create computes the element's bounds up front from the label elements and the two
 * axis end points. Render draws the line from MinPoint to MaxPoint and then one tick per category
 * boundary that the axis can place. All offsets are applied only at render time.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.PlotRendering.Modules;
using LineCap = Dratanor.Elements.LineCap;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public class MekkoCategoryAxisMapElement : ICategoryAxisMapElement
{
	/// <summary>
	/// Length in each direction from the axis line, so a tick that is both inside and outside spans
	/// twice this length.
	/// </summary>
	private static readonly double s_tickmarkLength = 3;
	public static MekkoCategoryAxisMapElement Create(ICategoricalPlotSpace space,
		PlotVectorHorizontal vector,
		MekkoCategoryAxis categoryAxis,
		PlotArrangeMap labelMap,
		ICategoryAxisVisual axisVisual,
		Point minPoint,
		Point maxPoint)
	{
		// Bounds start empty and grow to enclose every label element in the map.
		var bounds = Rectangle.Empty;
		
		foreach (var element in labelMap.OfType<LabelMapElement>())
		{
			bounds = bounds.SurroundingRectangle(element.Bounds);
			
		}
		// The axis end points are added as well, so the bounds cover the axis line even where no
		// label reaches.
		Span<Point> span = stackalloc Point[] {minPoint,maxPoint};
		bounds = bounds.SurroundPoints(span);
		return new MekkoCategoryAxisMapElement(space, vector, categoryAxis, axisVisual, minPoint, maxPoint, bounds);
	}
	private MekkoCategoryAxisMapElement(ICategoricalPlotSpace space,
		PlotVectorHorizontal vector,
		MekkoCategoryAxis categoryAxis,
		ICategoryAxisVisual categoryAxisVisual,
		Point minPoint,
		Point maxPoint,
		Rectangle bounds)
	{
		Space = space;
		Vector = vector;
		CategoryAxis = categoryAxis;
		AxisVisual = categoryAxisVisual;
		MinPoint = minPoint;
		MaxPoint = maxPoint;
		Bounds = bounds;
	}
	IAxisVisual IAxisMapElement.AxisVisual => AxisVisual;
	public ChartLabel AxisTitle => AxisVisual.AxisTitle;
	public ICategoryAxisVisual AxisVisual { get; }
	public Rectangle BoundingBox => Bounds;
	public Rectangle Bounds { get; }
	public MekkoCategoryAxis CategoryAxis { get; }
	public double LineThickness => AxisVisual.Style.LineThickness;
	public bool LineVisible => AxisVisual.Style.LineThickness > 0;
	public Point MaxPoint { get; }
	public Point MinPoint { get; }
	public Position Position => Position.Bottom;
	public IEnumerable<Rectangle> Primitives => [];
	public ICategoricalPlotSpace Space { get; }
	public PlotVectorHorizontal Vector { get; }
	public ChartDirection ChartDirection => Space is HorizontalCategoricalPlotSpace
			? ChartDirection.Horizontal : ChartDirection.Vertical;
	public ClusteredGapGizmoData? ClusteredGapGizmo => null;
	public GapGizmoData? GapGizmo => null;

	private IEnumerable<IRenderArtifact> RenderTickmarks(Vector offset)
	{
		var style = AxisVisual.Style;
		if (style.TickMarkPosition == TickmarkPosition.None)
			return [];
		// The tick y comes from the axis placement, resolved against guides built from the plot
		// space's bottom, origin and top.
		var n = Vector.Categories.Length;
		var guides = new PlotGuides(Space.Bounds.Bottom,Space.Origo.Y,Space.Bounds.Top,
			PlotCutAway.FromSpace(Space));
		var (y,_) = AxisModule.GetPlacementPosition(guides, AxisVisual.Placement);
		// With n categories there are n+1 boundary indices, from 0 to n. Any index whose position
		// comes back null is skipped, so it gets no tick.
		return Enumerable.Range(0, n+1)
				.Select(i => CategoryAxis.GetPosition(i))
				.ExceptNulls()
				.Select(x => RenderTickmarks(x, y, style, offset));
	}
	
	/// <summary>
	/// Starts both ends at the axis point. Each tickmark flag then stretches one end away from the
	/// axis.
	/// </summary>
	private static LineArtifact RenderTickmarks(double x, double y, CategoryAxisStyle style, Vector offset)
	{
		var p1 = new Point(x, y) + offset;
		var p2 = new Point(x, y) + offset;
		var p1Cap = LineCap.Flat;
		var p2Cap = LineCap.Flat;
		// Inside moves the first end up by 3, since y decreases upward here. Outside moves the
		// second end down by 3. With both flags set, the tick runs 6 units across the line.
		if (style.TickMarkPosition.HasFlag(TickmarkPosition.Inside))
		{
			p1 += new Vector(0, -s_tickmarkLength);
			p1Cap = LineCap.Flat;
		}
		if (style.TickMarkPosition.HasFlag(TickmarkPosition.Outside))
		{
			p2 += new Vector(0, s_tickmarkLength);
			p2Cap = LineCap.Flat;
		}
		return new LineArtifact(p1, p2, style.ZOrder, Line.Solid, style.LineThickness, style.Fill, p1Cap, p2Cap);
	}
	/// <summary>
	/// Two elements count as the same when they are both Mekko category axes for an equal
	/// CategoryAxis.
	/// </summary>
	public bool IsSame(ICollidablePlotElement other) => other is MekkoCategoryAxisMapElement me && me.CategoryAxis == CategoryAxis;

	public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
	{
		var style = AxisVisual.Style;
		// The axis line is yielded before the ticks. The sequence is lazy, so nothing is built
		// until it is enumerated.
		yield return new LineArtifact(MinPoint + offset, MaxPoint + offset, style.ZOrder,
			Line.Solid, style.LineThickness, style.Fill, ChartConstants.CategoryAxisLineCap,
			ChartConstants.CategoryAxisLineCap);
		var tickmarks = RenderTickmarks(offset);
		foreach (var tickmark in tickmarks)
			yield return tickmark;
	}
}
