using Dratanor.Library.Geometry;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// ONE piece of a radar/satellite diagram.  This can be two half kites and a central fill area.
/// </summary>
public sealed record RadarCategoryPiece(
    int VertexIndex,
    ImmutableArray<Point> ClippedKite,
    ImmutableArray<ImmutableArray<Point>> ClippedHalfEdges
    ); 
