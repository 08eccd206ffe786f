/*
 * Rewrites a Gantt object's structure so that each process whose key appears in the configured
 * list takes the list's date as its new start date and keeps its end date. Resolve descends from
 * the structure to each swimlane, each activity and each process, and rebuilds every level as a
 * record copy. Processes without a list entry are returned unchanged. For example, a process
 * starting on day 3 with the entry (its key, day 1) starts on day 1.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses
{
    public sealed class OffsetStartOfGanttElementsProcess : IProcess<GanttObject, GanttObject>
    {
        public OffsetStartOfGanttElementsProcess(ImmutableArray<(GanttProcessKey, DateTime)> processes)
        {
            this.Processes = processes;
        }

        public ImmutableArray<(GanttProcessKey, DateTime)> Processes { get; }

        private GanttActivity MapActivities(GanttActivity activity)
        {
            return activity with
            {
                Processes = activity.Processes.Select(MapProcess).ToFunctionalList()
            };
        }

        private GanttProcess MapProcess(GanttProcess process)
        {
            // The list is scanned linearly by key, and an empty list leaves every process
            // unchanged.
            if (!this.Processes.Any(x => x.Item1 == process.Key))
            {
                return process;
            }
            return MoveProcess(process);
        }

        /// <summary>
        /// Called only after MapProcess has found the key; First takes the earliest matching entry,
        /// so with duplicate keys the later dates are ignored.
        /// </summary>
        private GanttProcess MoveProcess(GanttProcess process)
        {
            (GanttProcessKey, DateTime) converted = this.Processes.First(x => x.Item1 == process.Key);

            return process with
            {
                StartDate = converted.Item2,
                EndDate = process.EndDate,
            };
        }

        /// <summary>
        /// Swimlane and activity lists are rebuilt as immutable lists, and each activity's process
        /// list as a functional list, even when no process changes.
        /// </summary>
        private GanttStructure ResolveStructure(GanttStructure structure)
        {
            return structure with
            {
                Swimlanes = structure.Swimlanes.Select(swimlane => swimlane with { Activities = swimlane.Activities.Select(MapActivities).ToImmutableList() }).ToImmutableList(),
            };
        }

        public GanttObject Resolve(GanttObject input)
        {
            var structure = ResolveStructure(input.Structure);
            return input.WithStructure(structure);
        }
    }
}
