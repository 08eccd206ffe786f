using System.Runtime.CompilerServices;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Moves the given activities to a global activity position, or moves a whole swimlane when every
/// activity of one lane is selected; lanes left empty are removed afterwards.
/// </summary>
public sealed class MoveGanttActivitiesProcess(ImmutableArray<StructureDimensionKey> activityKeys, int moveToIndex) : IProcess<GanttObject, GanttObject>
{
    public ImmutableArray<StructureDimensionKey> ActivityKeys { get; } = activityKeys;
    public int MoveToIndex { get; } = moveToIndex;

    /// <summary>
    /// True only when all selected activities come from one lane and they number exactly as many as
    /// that lane holds.
    /// </summary>
    private bool EntireSwimlaneSelected(GanttStructure structure, ImmutableArray<ActivityInfo> activitiesInfo)
    {
        var activitySwimlaneIndexes = activitiesInfo.Select(x => x.SwimlaneIndex).Distinct();
        if (activitySwimlaneIndexes.Count() == 1 &&
            activitiesInfo.Length == structure.Swimlanes[activitySwimlaneIndexes.First()].Activities.Count)
        {
            return true;
        }

        return false;
    }

    // Inserting activities is more complex due to the fact that there can be empty swimlanes at the bottom. if an empty swimlane is present,
    // simply inserting at an index will not work - it might not be in the swimlane that "owns" the drop. For example, let us assume that in a swimlane
    // there are two activities A and B. There is an empty swimlane lane below. If our index is 2, the DROP was at the place where B was, which
    // means that we are dropping in position 1. We will therefore have to insert in position 2 in the swimlane _above_.
    private static GanttStructure InsertActivities(GanttActivity[] toInsert, GanttStructure structure, int moveToIndex, int dominantSwimlaneIndex)
    {
        // Negative drop positions are clamped to the very start.
        moveToIndex = Math.Max(moveToIndex, 0);
        //We need to get the swimlane in which the activities are to be inserted
        //If there are empty lanes at the end, the factual swimlane index is not the same as the index calculated from the
        //global activity number. We therefore need to find the swimlane by getting the right index that takes that into account
        var swimlaneIndex = SwimlaneIndex(structure, moveToIndex, dominantSwimlaneIndex);
        var swimlane = structure.Swimlanes[swimlaneIndex];

        //Local move to index is the local position in the swimlane at which we'll be inserting the activities.
        var localMoveToIndex =
            moveToIndex -
            structure.Swimlanes.Take(swimlaneIndex).Select(x => x.Activities.Count).DefaultIfEmpty(0).Sum();

        //If the activities are inserted at the end of the activity (but within the boundary of the current swimlaneIndex),
        //ot regular insertion logic will use a list that's one item too big (since it counts from 0).
        //This also coover the edge-case when toMoveToIndex is larger than the number of activities.
        var activities = (localMoveToIndex >= swimlane.Activities.Count)
            ? swimlane.Activities.AddRange(toInsert)       //Add to the end
            : swimlane.Activities.InsertRange(localMoveToIndex, toInsert); //Or insert in the middle

        //Replace the resulting swimlane in the resulting structure
        return structure with { Swimlanes = structure.Swimlanes.Replace(swimlane, swimlane with { Activities = activities }) };
    }

    private GanttStructure MoveActivities(GanttStructure structure, ImmutableArray<ActivityInfo> activitiesInfo)
    {
        // The lane holding most of the moved activities decides, in SwimlaneIndex, whether a drop
        // on a lane boundary joins the lane above or below.
        var dominantSwimlaneIndex = activitiesInfo.GroupBy(x => x.SwimlaneIndex).Select(x => (x.Key, x.Count()))
            .MaxByFast(x => x.Item2)
            .Select(x => x.Item1).FirstOrDefault();
        var toInsertStart = MoveToIndex;
        // Resolved activities fill the slots in order; any slot left unfilled stays null, and
        // InsertRange then inserts those nulls.
        var activities = new GanttActivity[activitiesInfo.Length];
        var filled = 0;
        for (var i = 0; i < ActivityKeys.Length; ++i)
        {
            var info = structure.GetActivityInfo(ActivityKeys[i]);
            if (info is not null)
            {
                var oldActivities = structure.Swimlanes[info.SwimlaneIndex].Activities;
                activities[filled++] = oldActivities[info.LocalActivityIndex];
                var newActivities = oldActivities.RemoveAt(info.LocalActivityIndex);
                structure = structure with { Swimlanes = structure.Swimlanes.Replace(structure.Swimlanes[info.SwimlaneIndex], structure.Swimlanes[info.SwimlaneIndex] with { Activities = newActivities }) };
                // Each activity removed before the drop point shifts the target one place up. The
                // subtraction of toInsertStart folds in the removals made so far, so the index is
                // compared as it stood originally. Example: MoveToIndex 5 and two earlier removals
                // at global indexes 1 and 2 give a target of 3.
                if (info.GlobalActivityIndex + MoveToIndex - toInsertStart < MoveToIndex)
                {
                    --toInsertStart;
                }
            }
        }

        return InsertActivities(activities, structure, toInsertStart, dominantSwimlaneIndex);
    }

    /// <summary>
    /// newIndex counts positions before the removal, so it drops by one when the lane moves down.
    /// </summary>
    private GanttStructure MoveSwimlane(GanttStructure structure, int oldIndex, int newIndex)
    {
        var swimlanes = structure.Swimlanes;
        var swimlane = swimlanes[oldIndex];
        swimlanes = swimlanes.RemoveAt(oldIndex);
        if (oldIndex < newIndex)
        {
            --newIndex;
        }
        if (newIndex >= swimlanes.Count)
        {
            swimlanes = swimlanes.Add(swimlane);
        }
        else
        {
            swimlanes = swimlanes.Insert(newIndex, swimlane);
        }

        return structure with { Swimlanes = swimlanes };
    }

    /// <summary>
    /// Maps the drop position to a lane boundary. It returns -1 when the drop falls inside a lane,
    /// and the selection is then moved as plain activities.
    /// </summary>
    private int NewSwimlaneIndex(GanttStructure structure)
    {
        var globalActivityIndex = 0;
        for (var i = 0; i < structure.Swimlanes.Count; i++)
        {
            var swimlane = structure.Swimlanes[i];
            // An empty lane matches both checks at the same global index, so the earliest lane at
            // that boundary wins.
            if (MoveToIndex == globalActivityIndex)
            {
                return i;
            }
            else if (MoveToIndex == globalActivityIndex + swimlane.Activities.Count)
            {
                return i + 1;
            }

            globalActivityIndex += swimlane.Activities.Count;
        }

        return -1;
    }

    private GanttStructure RemoveEmptySwimlanes(GanttStructure structure)
    {
        // The loop runs over a snapshot because the structure is replaced inside it.
        foreach (var swimlane in structure.Swimlanes.ToArray())
        {
            if (swimlane.Activities.IsEmpty)
            {
                structure = structure with { Swimlanes = structure.Swimlanes.Remove(swimlane) };
            }
        }

        return structure;
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        if (ActivityKeys.IsEmpty) return structure;

        var activitiesInfo = ActivityKeys.Select(structure.GetActivityInfo).ExceptNulls().ToImmutableArray();

        // With a single lane there is no lane to reorder, so whole-lane selection is not
        // considered.
        if (structure.Swimlanes.Count == 1)
        {
            return MoveActivities(structure, activitiesInfo);
        }

        if (EntireSwimlaneSelected(structure, activitiesInfo))
        {
            var newSwimlaneIndex = NewSwimlaneIndex(structure);
            if (newSwimlaneIndex is not -1)
            {
                return MoveSwimlane(structure, activitiesInfo.First().SwimlaneIndex, newSwimlaneIndex);
            }
        }

        //Move activity
        return MoveActivities(structure, activitiesInfo);
    }

    private static int SwimlaneIndex(GanttStructure structure, int index, int dominantSwimlaneIndex)
    {
        var swimlaneIndex = 0;
        var globalSwimlaneIndex = 0;
        foreach (var swimlane in structure.Swimlanes)
        {
            // Lanes above the dominant lane use a strict bound, so a drop at their end falls
            // through to the next lane. From the dominant lane on, the end position belongs to the
            // lane itself.
            if (dominantSwimlaneIndex > swimlaneIndex)
            {
                if (index < globalSwimlaneIndex + swimlane.Activities.Count)
                {
                    return swimlaneIndex;
                }
            }
            else
            {
                if (index <= globalSwimlaneIndex + swimlane.Activities.Count)
                {
                    return swimlaneIndex;
                }
            }

            swimlaneIndex++;
            globalSwimlaneIndex += swimlane.Activities.Count;
        }

        // Past all lanes the drop goes to the last lane; with no lanes this is -1.
        return swimlaneIndex - 1;
    }

    public GanttObject Resolve(GanttObject input)
    {
        var structure = ResolveStructure(input.Structure);
        // Runs after every move, so any lane emptied by it, or any lane already empty, is dropped.
        structure = RemoveEmptySwimlanes(structure);
        return input.WithStructure(structure);
    }
}
