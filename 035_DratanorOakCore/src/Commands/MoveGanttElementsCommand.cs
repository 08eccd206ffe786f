/*
 * Carries a move of Gantt processes: each key with its previous start and end, plus an activity
 * index delta.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

public sealed record MoveGanttElementsCommand(
    PageObjectKey PageObjectKey,
    ImmutableArray<(GanttProcessKey, DateTime PreviousStart, DateTime PreviousEnd)> Processes,
    int DeltaActivityIndex);
