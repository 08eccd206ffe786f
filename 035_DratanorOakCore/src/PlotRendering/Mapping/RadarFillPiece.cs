using Grunt.Chromatics;
using System.Collections.Immutable;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// One maximal run of spokes whose fill may share a single closed polygon.
/// </summary>
/// <param name="VertexIndexes">
/// Indexes of the run's spokes, in polygon order. Unless the run covers the whole closed plot,
/// the polygon is the center, the midpoint to the spoke before <c>VertexIndexes[0]</c> (when
/// there is one), the spokes themselves, and the midpoint to the spoke after
/// <c>VertexIndexes[^1]</c> (when there is one).
/// </param>
/// <param name="Fill">The shared fill colour.</param>
/// <param name="ClippedPolygon">The polygon clipped to the plot bounds, in plot coordinates.</param>
public sealed record RadarFillPiece(
	ImmutableArray<int> VertexIndexes,
	Color Fill,
	ImmutableArray<Point> ClippedPolygon);

/// <summary>
/// One run of spokes whose outline may share a single polyline.
/// </summary>
/// <param name="VertexIndexes">Indexes of the run's spokes, in polyline order.</param>
/// <param name="ClippedFigures">The polyline clipped to the plot bounds, as plot-coordinate figures.</param>
public sealed record RadarOutlinePiece(
	ImmutableArray<int> VertexIndexes,
	Color Color,
	double Thickness,
	Line Line,
	ImmutableArray<ImmutableArray<Point>> ClippedFigures);
