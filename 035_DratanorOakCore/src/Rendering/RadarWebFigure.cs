/*
 * Immutable point sequence with a flag that marks whether the figure is closed.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering;

public sealed record RadarWebFigure(ImmutableArray<Point> Points, bool IsClosed);
