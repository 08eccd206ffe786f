/*
 * Immutable description of one drawn piece of a line series. It holds the path geometry, the
 * style, the syntax node paths the piece covers, and whether its start and end points are marked
 * as clipped.
 */
using Dratanor.Elements.VectorPath;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public readonly struct LineSeriesSegmentData
{
    public LineSeriesSegmentData(
        PathGeometry geometry,
        LinePlotElementStyle style,
        ImmutableArray<ISyntaxNodePath> nodeKeys,
        bool startPointClipped,
        bool endPointClipped)
    {
        Geometry = geometry;
        Style = style;
        NodeKeys = nodeKeys;
        StartPointClipped = startPointClipped;
        EndPointClipped = endPointClipped;
    }

    public bool EndPointClipped { get; }
    public PathGeometry Geometry { get; }
    public ImmutableArray<ISyntaxNodePath> NodeKeys { get; }
    public bool StartPointClipped { get; }
    public LinePlotElementStyle Style { get; }
}
