/*
 * Adds or removes a swimlane separator above each listed Gantt activity, and optionally styles the
 * border of those activities. When adding, the GanttObject overload first pushes border
 * customizations onto the style. It then folds every key through the per-key structure overload.
 * That overload splits a swimlane at the activity when adding. When removing, it merges the
 * activity's swimlane into the one before it. Each key sees the structure produced by the previous
 * key, in dictionary order.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttActivitiesSeparatorProcess(Dictionary<StructureDimensionKey, GanttSwimlaneSeparatorStyle> activityKeys, bool addSeparator, IUniqueKeyGenerator<GanttSwimlaneKey> swimlaneKeyGenerator)
    : IProcess<GanttObject, GanttObject>
{
    /// <summary>
    /// Supplies keys for each swimlane created when a lane is split.
    /// </summary>
    private readonly IUniqueKeyGenerator<GanttSwimlaneKey> _swimlaneKeyGenerator = swimlaneKeyGenerator;
    public Dictionary<StructureDimensionKey, GanttSwimlaneSeparatorStyle> ActivityKeys { get; } = activityKeys;

    public bool AddSeparator { get; } = addSeparator;

    public GanttObject Resolve(GanttObject input)
    {
        // Styling happens only when adding. Removing a separator leaves the style untouched but
        // still changes the structure below.
        if (AddSeparator)
        {
            foreach (var kvp in ActivityKeys)
            {
                if (kvp.Value is not null)
                {
                    // One style entry per key: its Line becomes the dash style, its FillColor the
                    // border color, and its Thickness the border thickness. All three are aimed at
                    // that activity's border. Entries with a null style skip styling, but their
                    // key is still used to split lanes.
                    var target = new GanttActivityBorderCustomizationTarget(kvp.Key);
                    var style = input.Style;
                    style = new StaticCustomization<Dratanor.Elements.Primitives.Line>(target, kvp.Value.Line)
                        .Pipe(style.LineDashStyle.Push)
                        .Pipe(style.WithLineDashStyle);
                    style = new StaticCustomization<Theming.IColorPointer>(target, kvp.Value.FillColor)
                        .Pipe(style.BorderColor.Push)
                        .Pipe(style.WithBorderColor);
                    style = new StaticCustomization<double>(target, kvp.Value.Thickness)
                        .Pipe(style.BorderThickness.Push)
                        .Pipe(style.WithBorderThickness);
                    input = input.WithStyle(style);
                }
            }
        }

        return input.WithStructure(Resolve(input.Structure));
    }

    public GanttStructure Resolve(GanttStructure structure)
    {
        foreach (var kvp in ActivityKeys)
        {
            structure = Resolve(kvp.Key, structure);
        }
        return structure;
    }

    public GanttStructure Resolve(StructureDimensionKey key, GanttStructure structure)
    {
        var activityInfo = structure
            .GetActivityInfo(key);
        if (activityInfo is null)
        {
            return structure;
        }
        // The first activity of the first swimlane has no lane above it, so there is nothing to
        // add or remove in either mode.
        if (activityInfo.LocalActivityIndex == 0 && activityInfo.SwimlaneIndex == 0)
        {
            return structure;
        }
        if (AddSeparator)
        {
            // An activity at local index 0 already starts a swimlane, so it is already separated.
            if (activityInfo.LocalActivityIndex == 0)
            {
                return structure;
            }
            var swimlane = structure.Swimlanes[activityInfo.SwimlaneIndex];
            // Example: a lane [A,B,C,D] with C at local index 2. This gives newActivities [C,D]
            // and leaves [A,B] in the lane. indexOfLastSplitActivity is 2+2-1=3, so Skip(4) yields
            // no activities for a third lane. The result is [A,B] followed by a new lane [C,D].
            var newActivities = swimlane.Activities
                .Skip(activityInfo.LocalActivityIndex)
                .SkipWhile(x => !ActivityKeys.Select(o => o.Key).Contains(x.StructureKey))
                .ToImmutableList();
            if (newActivities.IsEmpty)
            {
                return structure;
            }
            var updatedExistingActivities = swimlane.Activities.RemoveRange(newActivities);
            var indexOfLastSplitActivity = activityInfo.LocalActivityIndex + newActivities.Count - 1;
            var activitiesForNextSwimlane = swimlane.Activities
                .Skip(indexOfLastSplitActivity + 1)
                .ToImmutableList();
            if (!activitiesForNextSwimlane.IsEmpty)
            {
                updatedExistingActivities = updatedExistingActivities.RemoveRange(activitiesForNextSwimlane);
            }
            swimlane = swimlane with
            {
                Activities = updatedExistingActivities
            };
            // The shortened lane takes the old one's place. The new lanes are inserted right after
            // it, each with a freshly generated key.
            var newSwimlanes = structure.Swimlanes
                .Replace(structure.Swimlanes[activityInfo.SwimlaneIndex], swimlane);
            newSwimlanes = newSwimlanes
                .Insert(activityInfo.SwimlaneIndex + 1, new GanttSwimlane(_swimlaneKeyGenerator.GetNext(), newActivities));
            if (!activitiesForNextSwimlane.IsEmpty)
            {
                newSwimlanes = newSwimlanes
                    .Insert(activityInfo.SwimlaneIndex + 2, new GanttSwimlane(_swimlaneKeyGenerator.GetNext(), activitiesForNextSwimlane));
            }
            return structure with
            {
                Swimlanes = newSwimlanes
            };
        }
        else
        {
            // Only an activity that starts a swimlane has a separator above it to remove. Any
            // activity further down the lane leaves the structure as it is.
            if (activityInfo.LocalActivityIndex > 0)
            {
                return structure;
            }
            // The index here is at least 1, because swimlane 0 with local index 0 returned
            // earlier. So the previous lane always exists.
            var prevSwimlane = structure.Swimlanes[activityInfo.SwimlaneIndex - 1];
            prevSwimlane = prevSwimlane with
            {
                Activities = prevSwimlane.Activities
                    .AddRange(structure.Swimlanes[activityInfo.SwimlaneIndex].Activities),
            };
            // Removing the lane at this index does not shift the previous lane. The merged copy
            // then replaces it at the same position.
            var newSwimlanes = structure.Swimlanes
                .RemoveAt(activityInfo.SwimlaneIndex);
            newSwimlanes = newSwimlanes
                .Replace(structure.Swimlanes[activityInfo.SwimlaneIndex - 1], prevSwimlane);
            return structure with
            {
                Swimlanes = newSwimlanes
            };
        }
    }
}
