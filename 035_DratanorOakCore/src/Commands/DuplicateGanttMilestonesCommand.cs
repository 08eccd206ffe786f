/*
 * Carries the input for duplicating Gantt milestones: the owning page object's key, one key, date
 * and location tuple per milestone, and an activity-index delta.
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
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Commands;

public sealed record DuplicateGanttMilestonesCommand(
   PageObjectKey PageObjectKey,
   ImmutableArray<(GanttMilestoneKey, DateTime, GanttMilestoneLocation)> Milestones,
   int DeltaActivityIndex
);
