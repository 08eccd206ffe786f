/*
 * Gives each listed Gantt process its new start and end dates. When DeltaActivityIndex is not
 * zero, it also moves the process into the activity that many places away in the structure's
 * global activity order. Entries are applied one after another to the structure left by the
 * previous ones, building new immutable records with `with` instead of editing in place. If any
 * target index falls outside the structure, the whole change is dropped and the input structure
 * comes back.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses
{
    public sealed class MoveGanttElementsProcess : IProcess<GanttObject, GanttObject>
    {
        public MoveGanttElementsProcess(ImmutableArray<(GanttProcessKey processKey, DateTime newStartDate, DateTime newEndDate)> processes,
                                        int deltaActivityIndex)
        {
            Processes = processes;
            DeltaActivityIndex = deltaActivityIndex;
        }

        public int DeltaActivityIndex { get; }

        public ImmutableArray<(GanttProcessKey processKey, DateTime newStartDate, DateTime newEndDate)> Processes { get; }

        /// <summary>
        /// Swaps old for new in a swimlane that contains it and returns every other swimlane as it
        /// is, so it can be mapped over all swimlanes.
        /// </summary>
        private GanttSwimlane MapSwimlane(GanttSwimlane swimlane, GanttActivity old, GanttActivity @new)
        {
            if (!swimlane.Activities.Contains(old))
            {
                return swimlane;
            }

            return swimlane with { Activities = swimlane.Activities.Replace(old, @new) };
        }

        private GanttStructure ResolveStructure(GanttStructure structure)
        {
            var originalStructure = structure;

            foreach (var p in Processes)
            {
                // First throws when no activity holds a process with this key.
                var activity = structure.Swimlanes.SelectMany(x => x.Activities).Where(x => x.Processes.Any(y => y.Key == p.processKey)).First();
                var process = activity.Processes.Where(x => x.Key == p.processKey).First();
                var updatedProcess = process with { StartDate = p.newStartDate, EndDate = p.newEndDate };

                if (DeltaActivityIndex == 0)
                {
                    // With no index change, the process keeps its activity and only its dates
                    // change.
                    var newActivity = activity with { Processes = activity.Processes.Replace(process, updatedProcess) };

                    structure = structure with { Swimlanes = structure.Swimlanes.Select(x => MapSwimlane(x, activity, newActivity)).ToImmutableList() };
                }
                else
                {
                    // The process is removed from its activity before the target index is
                    // computed, so the lookup sees the structure without it.
                    var oldActivity = activity with { Processes = activity.Processes.Remove(process) };

                    structure = structure with { Swimlanes = structure.Swimlanes.Select(x => MapSwimlane(x, activity, oldActivity)).ToImmutableList() };

                    // Removing the process leaves StructureKey unchanged, so the activity is still
                    // found; for example, index 3 with a delta of -1 targets index 2.
                    var index = structure.GetGlobalActivityIndex(activity.StructureKey) + DeltaActivityIndex;

                    var newActivityResult = structure.ActivityFromIndex(index);

                    if (newActivityResult == null)
                    {
                        // An out-of-range target refuses the whole move: the original structure
                        // comes back, with no entry in Processes applied.
                        return originalStructure;
                    }

                    activity = newActivityResult.Value.Activity;

                    // The moved process is appended to the end of the target activity's process
                    // list.
                    var newActivity = activity with { Processes = activity.Processes.Add(updatedProcess) };

                    // The Swimlane part of the result is used as an index into Swimlanes.
                    var swimlane = structure.Swimlanes[newActivityResult.Value.Swimlane];
                    var updatedSwimlane = swimlane with { Activities = swimlane.Activities.Replace(activity, newActivity) };

                    structure = structure with { Swimlanes = structure.Swimlanes.Replace(swimlane, updatedSwimlane) };
                }
            }

            return structure;
        }

        public GanttObject Resolve(GanttObject input)
        {
            var structure = ResolveStructure(input.Structure);

            return input.WithStructure(structure);
        }
    }
}
