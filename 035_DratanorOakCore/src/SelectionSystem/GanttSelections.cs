using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>An activity row of a Gantt object.</summary>
public sealed record GanttActivitySelection(StructureDimensionKey Key);

/// <summary>A column of a Gantt object; a bare key, so a span of these reads as a span of keys.</summary>
public readonly record struct GanttColumnSelection(StructureDimensionKey Key);

/// <summary>A bar of a Gantt activity.</summary>
public sealed record GanttBarSelection(GanttBarKey Key);

/// <summary>A milestone of a Gantt object.</summary>
public sealed record GanttMilestoneSelection(GanttMilestoneKey Key);

/// <summary>A process of a Gantt object.</summary>
public sealed record GanttProcessSelection(GanttProcessKey Key);

/// <summary>A bracket of a Gantt object.</summary>
public sealed record GanttBracketSelection(GanttBracketKey Key);

/// <summary>The shade of a Gantt bracket.</summary>
public sealed record GanttBracketShadeSelection(GanttBracketKey Key);

/// <summary>The separator below a swimlane; a bare key, so a span of these reads as a span of keys.</summary>
public readonly record struct GanttSwimlaneSeparatorSelection(GanttSwimlaneKey Key);

/// <summary>The label of a Gantt bar.</summary>
public sealed record GanttBarLabelSelection(GanttBarKey Key) : ILabelSelection;

/// <summary>The label of a Gantt bracket.</summary>
public sealed record GanttBracketLabelSelection(GanttBracketKey BracketKey) : ILabelSelection;

/// <summary>The label of a Gantt milestone.</summary>
public sealed record GanttMilestoneLabelSelection(GanttMilestoneKey MilestoneKey) : ILabelSelection;

/// <summary>The label of a Gantt process.</summary>
public sealed record GanttProcessLabelSelection(GanttProcessKey ProcessKey) : ILabelSelection;
