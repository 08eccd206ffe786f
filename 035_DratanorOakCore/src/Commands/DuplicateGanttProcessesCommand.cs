/*
 * Carries the input for duplicating Gantt processes: the owning page object's key, one key and two
 * date-times per process, and an activity-index delta.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

public sealed record DuplicateGanttProcessesCommand(
   PageObjectKey PageObjectKey,
   ImmutableArray<(GanttProcessKey, DateTime, DateTime)> Processes,
   int DeltaActivityIndex
);
