/*
 * Draws line series in sets of three as a line plus a shaded band. The series are grouped in
 * threes: one series becomes a solid line, and the area between the other two is filled. The
 * constructor builds the triples first and then the line geometry from them, so both are fixed for
 * the element's lifetime. Render emits every band fill before any line path.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Grunt.Chromatics;
using Color = Grunt.Chromatics.Color;
using LineCap = Dratanor.Elements.LineCap;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public sealed class LinePlotWithConfidenceAreaMapElement : ILinePlotMapElement
{
	/// <summary>
	/// One entry per complete group of three consecutive series. Low is the third series of the
	/// group, Mid the first and High the second.
	/// </summary>
	private readonly ImmutableArray<(SeriesData<LinePoint> Low, SeriesData<LinePoint> Mid,SeriesData<LinePoint> High)> _clumpedSeries;
	public LinePlotWithConfidenceAreaMapElement(ValuePointContainer<LinePoint> valuePoints,
		ICategoricalPlotSpace space,
		ChartDirection chartDirection,
		Modification.Modifiers.PlotDefinitionKey plotDefinitionKey,
		int primaryIndex)
	{
		ValuePoints = valuePoints;
		Space = space;
		ChartDirection = chartDirection;
		PlotDefinitionKey = plotDefinitionKey;
		PrimaryIndex = primaryIndex;
		// Series index i goes to group i/3, and any group shorter than three is dropped. For
		// example, 7 series give groups {0,1,2}, {3,4,5} and {6}, so only the first two groups are
		// kept.
		_clumpedSeries = ValuePoints.Series.Select((x, i) => (i/3, x))
			.GroupBy(x => x.Item1, x => x.x).Select(x => x.ToArray())
			.Where(x => x.Length == 3).Select(x => (x[2], x[0], x[1])).ToImmutableArray();
		// Must run after _clumpedSeries is assigned, because CreateSeries reads it.
		Series = CreateSeries();
	}
	public Rectangle BoundingBox => Bounds;
	public Rectangle Bounds => Space.Bounds;
	public ChartDirection ChartDirection { get; }
	public Modification.Modifiers.PlotDefinitionKey PlotDefinitionKey { get; }
	public int PrimaryIndex { get; }
	public IEnumerable<Rectangle> Primitives { get { yield return BoundingBox; } }
	public ImmutableArray<ImmutableArray<LineSeriesSegmentData>> Series { get; }
	public ICategoricalPlotSpace Space { get; }
	public ValuePointContainer<LinePoint> ValuePoints { get; }

	private ImmutableArray<ImmutableArray<LineSeriesSegmentData>> CreateSeries()
	{
		var builder = ImmutableArray.CreateBuilder<ImmutableArray<LineSeriesSegmentData>>(_clumpedSeries.Length);
		foreach (var series in _clumpedSeries)
			builder.Add(LineRenderingModule.RenderHardLine(series.Low,Space).ToImmutableArray());
		return builder.MoveToImmutable();
	}
	private static AreaPoint TransformPointToArea(LinePoint casePoint, AreaPlotElementStyle style) =>
		new(casePoint.Location,
			style,
			null,
			casePoint.ValueClipping,
			casePoint.PositionClipping,
			casePoint.CategoryIndex,
			casePoint.SeriesIndex, casePoint.InternalIndex,
			casePoint.NodeKey,
			1);
	public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);
	public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
	{
		var artifacts = ImmutableArray.CreateBuilder<IRenderArtifact>();
		foreach (var series in _clumpedSeries)
		{
			var firstPoint = series.Low.Values.FirstOrDefault();
			// A triple whose Low series has no values gets neither a band nor a colour, so it is
			// skipped here.
			if (firstPoint == null) continue;
			// The band colour is the Low line colour with alpha set to 50, so the fill is a
			// translucent tint of the line.
			var style = AreaPlotElementStyle.Empty with {
				Background = series.Low.Values.First()
					.Style.LineColor.WithA(50)
			};
			// Each Mid point is paired with the first High point in the same category. Mid points
			// with no High match are dropped, so the band only covers categories present in both
			// series.
			var data = series.Mid.Values.Select(low=>(low,series.High.Values.FirstOrDefault(high=>high.CategoryIndex == low.CategoryIndex)))
				.Where(x=>x.Item2 is not null).ToImmutableArray();
			var previousValues = data.Select(x=> TransformPointToArea(x.Item1,style)).ToArray();
			var areaSegments =
				AreaModule.SeriesSegmentDataHard(
					data.Select(x=> TransformPointToArea(x.Item2,style)).ToArray(),
					previousValues,
					Space,
					1,
					ChartDirection)
					.Select(x =>
						new PathArtifact(Space.Bounds.Point + offset, 1,
							x.Style.ZOrder,
							new SolidColorBrush(x.Style.Background),
							Line.Solid,
							Pen.None,
							x.Geometry, LineCap.Round, LineCap.Round));
			artifacts.AddRange(areaSegments);
		}
		// Line paths are added after all bands, so they follow the fills in the artifact list.
		// They have a transparent fill and are stroked with the segment's own colour, thickness
		// and dash style.
		foreach (var series in Series.SelectMany(x=>x))
		{
			var style = series.Style;
			var pathArtifact = new PathArtifact(Space.Bounds.Point + offset,
				1,
				style.ZOrder,
				new SolidColorBrush(Colors.Transparent), style.LineDashStyle, Pen.Create(style.LineColor, style.LineThickness),
				series.Geometry,LineCap.Round, LineCap.Round);
			artifacts.Add(pathArtifact);
		}
		return artifacts;
	}
}
