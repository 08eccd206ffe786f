using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands.Gantt;

/// <summary>
/// Gives Gantt bars new dates and, when the index delta is not zero, moves them that many activity
/// rows.
/// </summary>
public sealed record MoveGanttBarsCommand(
    PageObjectKey PageObjectKey,
    ImmutableArray<(GanttBarKey key, DateTime start, DateTime end)> Bars,
    int DeltaActivityIndex);
