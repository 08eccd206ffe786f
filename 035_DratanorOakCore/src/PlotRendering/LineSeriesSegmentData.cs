using System.Collections.Immutable;
using Dratanor.Elements.VectorPath;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Groups one line series path with its style, the syntax node paths it belongs to, and whether
/// each endpoint was clipped.
/// </summary>
public readonly record struct LineSeriesSegmentData(PathGeometry Geometry, LinePlotElementStyle Style, ImmutableArray<ISyntaxNodePath> NodeKeys, bool StartPointClipped, bool EndPointClipped);
