using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Data that describes a Gantt chart activity.
/// </summary>
public record GanttPlotActivityData(
    Rectangle Bounds,
    Rectangle InnerBounds,
    ImmutableArray<GanttPlotProcessData> Processes,
    ImmutableArray<GanttPlotMilestoneData> Milestones,
    ImmutableArray<GanttPlotBracketData> Brackets,
    SyntaxNodePath<IPlotSyntaxAnnotation> NodePath);
