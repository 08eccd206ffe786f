/*
 * Radar records: category index with optional value; kinded run of category indexes.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

public readonly record struct RadarVertex(int CategoryIndex, double? Value);

public sealed record RadarRun(ImmutableArray<int> CategoryIndexes, RadarRunKind Kind);
