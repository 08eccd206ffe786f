using System.Collections.Immutable;
using Grunt.Chromatics;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// Builds the clipped wedge, fill and outline geometry of a radar plot's spokes.
/// </summary>
public static class RadarCategoryGeometry
{
	/// <summary>
	/// One piece per spoke: the wedge from the center through the midpoints to its neighbouring
	/// spokes, and the half-edges meeting at the spoke.
	/// <paramref name="isClosedRun"/> is true when the first and last spokes are neighbours.
	/// </summary>
	public static ImmutableArray<RadarCategoryPiece> CreateCategoryPieces(
		ImmutableArray<Point> vertices, Point center, bool isClosedRun, ImmutableArray<Point> clipBoundary)
	{
		int count = vertices.Length;
		// One spoke has no neighbours to take midpoints from, so there are no pieces below two
		// spokes.
		if (count < 2) return ImmutableArray<RadarCategoryPiece>.Empty;

		ImmutableArray<RadarCategoryPiece>.Builder pieces = ImmutableArray.CreateBuilder<RadarCategoryPiece>(count);

		for (int i = 0; i < count; i++)
		{
			// Open plots have no neighbour before spoke 0 or after spoke count - 1, so the end
			// wedges get one midpoint, not two.
			bool hasPrev = isClosedRun || i > 0;
			bool hasNext = isClosedRun || i < count - 1;
			int extras = (hasPrev ? 1 : 0) + (hasNext ? 1 : 0);

			// The capacity is the center, the spoke and up to two midpoints; MoveToImmutable needs
			// the count to match exactly.
			ImmutableArray<Point>.Builder filled = ImmutableArray.CreateBuilder<Point>(2 + extras);
			filled.Add(center);

			if (hasPrev)
				filled.Add(Midpoint(vertices[(i + count - 1) % count], vertices[i]));
			filled.Add(vertices[i]);
			if (hasNext)
				filled.Add(Midpoint(vertices[i], vertices[(i + 1) % count]));

			// Stroked pieces are the half-edges from the spoke to each midpoint, so neighbouring
			// pieces together draw each full edge once.
			ImmutableArray<(Point, Point)>.Builder stroked = ImmutableArray.CreateBuilder<(Point, Point)>(extras);

			if (hasPrev)
				stroked.Add((Midpoint(vertices[(i + count - 1) % count], vertices[i]), vertices[i]));
			if (hasNext)
				stroked.Add((vertices[i], Midpoint(vertices[i], vertices[(i + 1) % count])));

			pieces.Add(new RadarCategoryPiece(
				i,
				RadarGeometryModule.ClipClosedPolygon(filled.MoveToImmutable(), clipBoundary),
				RadarGeometryModule.ClipOpenPolyline(stroked.MoveToImmutable(), clipBoundary, false)));
		}

		return pieces.MoveToImmutable();
	}

	/// <summary>
	/// Runs of adjacent spokes allowed to share a fill, each with its own clipped polygon.
	///
	/// A run is the center, its spokes and the midpoints out to the neighbouring spokes before
	/// <c>VertexIndexes[0]</c> and after <c>VertexIndexes[^1]</c>. A run covering the whole
	/// closed plot is just its spokes.
	/// </summary>
	public static ImmutableArray<RadarFillPiece> CreateFillPieces(
		ImmutableArray<Point> vertices, Point center, bool isClosedRun,
		ImmutableArray<RadarPieceStyle> styles, ImmutableArray<Point> clipBoundary)
	{
		if (vertices.Length < 2) return ImmutableArray<RadarFillPiece>.Empty;

		ImmutableArray<ImmutableArray<int>> groups = Group(vertices.Length, isClosedRun, (a, b) => styles[a].SameFill(styles[b]));
		ImmutableArray<RadarFillPiece>.Builder builder = ImmutableArray.CreateBuilder<RadarFillPiece>(groups.Length);

		foreach (ImmutableArray<int> group in groups)
		{
			// A run covering the whole closed plot needs neither the center nor midpoints.
			bool wholeRun = isClosedRun && group.Length == vertices.Length;

			// Up to three extra points: the center and two midpoints.
			ImmutableArray<Point>.Builder polygon = ImmutableArray.CreateBuilder<Point>(group.Length + 3);
			// The run's fan begins at the center, so its edges are the radii to the midpoints and
			// the spokes in between.
			if (!wholeRun) polygon.Add(center);

			AppendStretch(polygon, vertices, group, isClosedRun, includeMidpoints: !wholeRun);

			builder.Add(new RadarFillPiece(group, styles[group[0]].Fill, RadarGeometryModule.ClipClosedPolygon(polygon.ToImmutable(), clipBoundary)));
		}

		return builder.MoveToImmutable();
	}

	/// <summary>Same grouping as <see cref="CreateFillPieces"/>, for the outline's polyline.</summary>
	public static ImmutableArray<RadarOutlinePiece> CreateOutlinePieces(
		ImmutableArray<Point> vertices, bool isClosedRun, ImmutableArray<RadarPieceStyle> styles, ImmutableArray<Point> clipBoundary)
	{
		if (vertices.Length < 2) return ImmutableArray<RadarOutlinePiece>.Empty;

		ImmutableArray<ImmutableArray<int>> groups = Group(vertices.Length, isClosedRun, (a, b) => styles[a].SameOutline(styles[b]));
		ImmutableArray<RadarOutlinePiece>.Builder builder = ImmutableArray.CreateBuilder<RadarOutlinePiece>(groups.Length);

		foreach (ImmutableArray<int> group in groups)
		{
			bool wholeRun = isClosedRun && group.Length == vertices.Length;
			RadarPieceStyle style = styles[group[0]];

			ImmutableArray<ImmutableArray<Point>> clipped;
			// The whole closed outline is clipped as a closed ring, so its last spoke joins back
			// to its first.
			if (wholeRun)
			{
				clipped = RadarGeometryModule.ClipOpenPolyline(RadarSeriesGeometry.GetOutlineSegments(vertices, isClosedRun: true), clipBoundary, true);
			}
			else
			{
				ImmutableArray<Point>.Builder polyline = ImmutableArray.CreateBuilder<Point>(group.Length + 2);
				AppendStretch(polyline, vertices, group, isClosedRun, includeMidpoints: true);

				// Partial runs are clipped as open polylines, from one midpoint to the next.
				clipped = RadarGeometryModule.ClipOpenPolyline(ToSegments(polyline.ToImmutable()), clipBoundary, false);
			}

			builder.Add(new RadarOutlinePiece(group, style.OutlineColor, style.OutlineThickness, style.OutlineLine, clipped));
		}

		return builder.MoveToImmutable();
	}

	/// <summary>
	/// Splits <c>0..count - 1</c> into maximal runs of adjacent spokes for which
	/// <paramref name="same"/> holds between neighbours. On <paramref name="isClosedRun"/> the
	/// first and last spokes are neighbours too, so a run wrapping past the last spoke is kept whole.
	/// </summary>
	internal static ImmutableArray<ImmutableArray<int>> Group(int count, bool isClosedRun, Func<int, int, bool> same)
	{
		if (count == 0) return ImmutableArray<ImmutableArray<int>>.Empty;

		int start = 0;

		if (isClosedRun)
		{
			// Start at the first break between neighbours; with no break the plot is one run.
			start = -1;
			for (int i = 0; i < count; i++)
				if (!same((i + count - 1) % count, i)) { start = i; break; }

			if (start < 0)
				return [Enumerable(count)];
		}

		ImmutableArray<ImmutableArray<int>>.Builder runs = ImmutableArray.CreateBuilder<ImmutableArray<int>>();
		ImmutableArray<int>.Builder run = ImmutableArray.CreateBuilder<int>();

		for (int step = 0; step < count; step++)
		{
			// For example, with count 5 and start 3, spokes are visited in the order 3, 4, 0, 1,
			// 2.
			int index = (start + step) % count;
			// A new run begins whenever a spoke's style differs from the last spoke added, so each
			// run is as long as possible.
			if (run.Count > 0 && !same(run[^1], index))
			{
				runs.Add(run.ToImmutable());
				run.Clear();
			}
			run.Add(index);
		}

		// The last run is always added, even when it is the only one, because the loop adds runs
		// only when it finds a break.
		runs.Add(run.ToImmutable());
		return runs.ToImmutable();
	}

	private static ImmutableArray<int> Enumerable(int count)
	{
		ImmutableArray<int>.Builder builder = ImmutableArray.CreateBuilder<int>(count);
		for (int i = 0; i < count; i++) builder.Add(i);
		return builder.MoveToImmutable();
	}

	/// <summary>
	/// Appends a run's spokes, optionally with the midpoints to the spokes just before and after it,
	/// so adjacent runs meet at the same points.
	/// </summary>
	private static void AppendStretch(
		ImmutableArray<Point>.Builder points, ImmutableArray<Point> vertices, ImmutableArray<int> group, bool isClosedRun, bool includeMidpoints)
	{
		int count = vertices.Length;
		int first = group[0];
		int last = group[^1];

		// Open plots have no spoke before 0 or after count - 1, so the end spokes get no outer
		// midpoint.
		if (includeMidpoints && (isClosedRun || first > 0))
			points.Add(Midpoint(vertices[(first + count - 1) % count], vertices[first]));

		foreach (int index in group)
			points.Add(vertices[index]);

		// The neighbouring run uses this same midpoint, so runs join exactly with no gap or
		// overlap.
		if (includeMidpoints && (isClosedRun || last < count - 1))
			points.Add(Midpoint(vertices[last], vertices[(last + 1) % count]));
	}

	private static ImmutableArray<(Point A, Point B)> ToSegments(ImmutableArray<Point> polyline)
	{
		// Taking the maximum with zero makes an empty polyline give no segments instead of a
		// negative capacity.
		ImmutableArray<(Point, Point)>.Builder builder = ImmutableArray.CreateBuilder<(Point, Point)>(Math.Max(polyline.Length - 1, 0));
		for (int i = 0; i + 1 < polyline.Length; i++)
			builder.Add((polyline[i], polyline[i + 1]));
		return builder.MoveToImmutable();
	}

	public static Point Midpoint(Point a, Point b) => new((a.X + b.X) / 2.0, (a.Y + b.Y) / 2.0);
}

/// <summary>
/// The clipping-line element for a radar plot: a marker at each end of every open figure of the
/// clipped span. A figure that is a single point gets one marker.
/// </summary>
public sealed class RadarClippingLineMapElement : IRenderableMapElement, ICollidablePlotElement
{
	public RadarClippingLineMapElement(ImmutableArray<RadarWebFigure> figures, ClippingAxisStyle style)
	{
		Figures = figures;
		ClippingAxisStyle = style;
		BoundingBox = CalculateBoundingBox();
	}

	public Rectangle BoundingBox { get; }

	public Rectangle Bounds => BoundingBox;

	public ClippingAxisStyle ClippingAxisStyle { get; }

	public ImmutableArray<RadarWebFigure> Figures { get; }

	public ISyntaxNodePath NodePath => ClippingAxisStyle.NodePath;

	public double MarkerSize => ClippingLineMapElement.CalculateMarkerSize(ClippingAxisStyle.LineThickness);

	public IEnumerable<Rectangle> Primitives
	{
		get
		{
			yield return BoundingBox;
		}
	}

	public bool IsSame(ICollidablePlotElement other) => ReferenceEquals(other, this);

	public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
	{
		ClippingAxisStyle style = ClippingAxisStyle;
		if (!style.ShowMarker) yield break;

		Size markerSize = new(MarkerSize, MarkerSize);
		foreach (Point point in MarkerPoints())
		{
			yield return new EllipseArtifact(
				Rectangle.CenteredOn(point, markerSize).Offset(offset),
				style.ZOrder,
				new SolidColorBrush(style.LineColor),
				Pen.Create(Colors.Transparent, 0.0));
		}
	}

	/// <summary>Both ends of each open figure, where the markers sit.</summary>
	public IEnumerable<Point> MarkerPoints()
	{
		foreach (RadarWebFigure figure in Figures)
		{
			// Closed figures have no ends, so they get no markers.
			if (figure.IsClosed || figure.Points.IsDefaultOrEmpty) continue;

			// A figure whose points all coincide would draw two markers in the same place, so it
			// gets one.
			if (IsPoint(figure))
			{
				yield return figure.Points[0];
				continue;
			}

			yield return figure.Points[0];
			yield return figure.Points[^1];
		}
	}

	public static bool IsPoint(RadarWebFigure figure) =>
		!figure.Points.IsDefaultOrEmpty && figure.Points.All(p => p == figure.Points[0]);

	private Rectangle CalculateBoundingBox()
	{
		Rectangle box = Rectangle.From(Figures.SelectMany(f => f.Points));

		// The markers are centered on the figure's end points, so they reach half their size past
		// the figure's bounds.
		if (!ClippingAxisStyle.ShowMarker) return box;

		return box.Inflate(MarkerSize / 2.0);
	}
}
