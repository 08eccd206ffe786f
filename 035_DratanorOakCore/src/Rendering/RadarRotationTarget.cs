/*
 * Immutable value record bundling a radar plot's centre, start angle, category count and preview
 * geometry.
 */
using System.Collections.Immutable;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Rendering;

/// <summary>
/// Omitted preview arrays stay default (IsDefault), not empty, so enumerating them without a check
/// throws.
/// </summary>
public sealed record RadarRotationTarget(
    PlotDefinitionKey PlotKey,
    Point Center,
    double StartAngleDegrees,
    int StartAngleSteps,
    int CategoryCount,
    ImmutableArray<RadarGizmoRun> PreviewRuns,
    double Radius = 0,
    ImmutableArray<RadarWebFigure> PreviewSpokeFigures = default,
    ImmutableArray<RadarWebFigure> PreviewBoundaryFigures = default);
