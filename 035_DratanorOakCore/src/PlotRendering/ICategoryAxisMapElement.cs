/*
 * Declares contracts for the category axis in two forms. As a map element it carries the chart
 * direction and optional gap and clustered-gap gizmo data. As a visual it carries labels,
 * placement, a show-labels flag and style.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Rendering;

namespace Dratanor.Oak.Core.PlotRendering;

public interface ICategoryAxisMapElement : IAxisMapElement
{
    ChartDirection ChartDirection { get; }

    ClusteredGapGizmoData? ClusteredGapGizmo { get; }

    GapGizmoData? GapGizmo { get; }
}

public interface ICategoryAxisVisual : IAxisVisual
{
    ImmutableArray<ChartLabel> Labels { get; }

    AxisPlacement Placement { get; }

    bool ShowLabels { get; }

    CategoryAxisStyle Style { get; }
}
