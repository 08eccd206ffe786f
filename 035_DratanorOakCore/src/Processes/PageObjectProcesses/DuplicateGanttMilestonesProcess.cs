/*
 * Duplicates chosen milestones of a Gantt object, can move each copy to another activity, and
 * copies their style customizations to the copies. ResolveStructure clones each requested
 * milestone found in the structure and sets the requested date. It computes a new position from
 * DeltaActivityIndex and the requested location, appends the clone, and builds a KeyMap of old to
 * new keys. Resolve then uses that map to run DuplicateStyle for each milestone that was cloned.
 * That step copies every style stack's customizations from the old milestone key to the new one.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed partial class DuplicateGanttMilestonesProcess : IProcess<GanttObject, GanttObject>
{
    /// <summary>
    /// Each milestones entry gives a source key, the copy's date and its location.
    /// deltaActivityIndex is the shift in global activity index that is applied to every copy.
    /// </summary>
    public DuplicateGanttMilestonesProcess(
        IUniqueCloner<GanttMilestone> ganttMilestoneUniqueCloner,
        ICustomizationDuplication customizationDuplication,
        ImmutableArray<(GanttMilestoneKey key, DateTime DateTime, GanttMilestoneLocation location)> milestones,
        int deltaActivityIndex)
    {
        GanttMilestoneUniqueCloner = ganttMilestoneUniqueCloner;
        CustomizationDuplication = customizationDuplication;
        Milestones = milestones;
        DeltaActivityIndex = deltaActivityIndex;
    }

    public ICustomizationDuplication CustomizationDuplication { get; }
    public int DeltaActivityIndex { get; }
    public IUniqueCloner<GanttMilestone> GanttMilestoneUniqueCloner { get; }
    public ImmutableArray<(GanttMilestoneKey key, DateTime DateTime, GanttMilestoneLocation location)> Milestones { get; }

    /// <summary>
    /// Copies one stack's customizations between milestone keys and writes the result back through
    /// pipe, the matching With setter.
    /// </summary>
    private IStaticGanttObjectStyle DuplicateStackCustomizations<TValue>(
        IStaticGanttObjectStyle style,
        StaticCustomizationStack<TValue> stack,
        Func<StaticCustomizationStack<TValue>, IStaticGanttObjectStyle> pipe,
        GanttMilestoneKey sourceKey,
        GanttMilestoneKey targetKey)
    {
        var duplicatedStack = DuplicateStackCustomizations(stack, sourceKey, targetKey);
        // A stack returned as the same instance means nothing was copied, so the current style is
        // kept instead of being rebuilt.
        return ReferenceEquals(duplicatedStack, stack) ? style : duplicatedStack.Pipe(pipe);
    }

    private StaticCustomizationStack<TValue> DuplicateStackCustomizations<TValue>(
        StaticCustomizationStack<TValue> stack,
        GanttMilestoneKey sourceKey,
        GanttMilestoneKey targetKey)
    {
        // The stack applies this callback to its customizations, producing the copies for the
        // target milestone key.
        Func<StaticCustomization<TValue>, StaticCustomization<TValue>> action = x => CustomizationDuplication
            .DuplicateGanttMilestone(x, sourceKey, targetKey);
        return stack.DuplicateStackCustomizations(action);
    }

    private (GanttStructure structure, KeyMap keyMap) ResolveStructure(GanttStructure structure)
    {
        var keyMap = KeyMap.Empty;

        foreach (var duplicatedMilestone in Milestones)
        {
            // A requested key with no matching milestone is skipped, so it adds no key map entry
            // and gets no style copy in Resolve.
            var milestone = structure.Milestones.FirstOrDefault(x => x.Key == duplicatedMilestone.key);
            
            if (milestone != null)
            {
                // Get the current milestone position
                var currentPosition = milestone.Position;
                
                // Calculate the target position based on the DeltaActivityIndex
                IGanttMilestonePosition newPosition;
                // The activity count serves both as the index given to global milestones and as
                // the upper bound for the target index.
                int currentActivityCount = structure.GetActivitiesCount();
                
                // Determine current global index of the milestone
                int currentGlobalIndex = currentPosition switch
                {
                    GanttActivityMilestonePosition activityPosition => structure.GetGlobalActivityIndex(activityPosition.ActivityKey),
                    GanttGlobalMilestonePosition => currentActivityCount,
                    _ => -1
                };
                
                // Calculate target global index
                if (DeltaActivityIndex == 0)
                {
                    // If delta is 0, keep the same activity relationship
                    newPosition = currentPosition switch
                    {
                        GanttGlobalMilestonePosition globalPosition => globalPosition with { Location = duplicatedMilestone.location },
                        GanttActivityMilestonePosition activityPosition => activityPosition with { Location = duplicatedMilestone.location },
                        _ => currentPosition!
                    };
                }
                else
                {
                    // Example: with 5 activities and a source on the activity at index 2, a delta
                    // of 1 gives 3, which is in range and attaches the copy to that activity. A
                    // delta of 3 gives 5, which reaches the count and makes the copy global.
                    int targetGlobalIndex = currentGlobalIndex + DeltaActivityIndex;
                    
                    // Check if the target position is out of bounds
                    if (targetGlobalIndex >= currentActivityCount)
                    {
                        // Out of bounds - use global position
                        newPosition = new GanttGlobalMilestonePosition(duplicatedMilestone.location);
                    }
                    else
                    {
                        // In bounds - use the target activity position
                        var targetActivityPair = structure.ActivityFromIndex(targetGlobalIndex);
                        if (targetActivityPair == null)
                            return (structure, keyMap);
                            
                        // Item2 of the returned pair is the activity itself, and its StructureKey
                        // anchors the new position.
                        var targetActivity = targetActivityPair.Value.Item2;
                        newPosition = new GanttActivityMilestonePosition(targetActivity.StructureKey, duplicatedMilestone.location);
                    }
                }

                // The new keys are merged in before cloning so that CloneWithKeyMap can read them
                // from the accumulated map.
                keyMap = keyMap.Merge(GanttMilestoneUniqueCloner.GenerateKeyMap(milestone));

                var clonedMilestone = GanttMilestoneUniqueCloner.CloneWithKeyMap(milestone, keyMap);
                // The requested date and the computed position replace the values the clone took
                // from its source.
                clonedMilestone = clonedMilestone with
                {
                    DateTime = duplicatedMilestone.DateTime,
                    Position = newPosition
                };
                // The copy is appended after the existing milestones, and the source milestone
                // stays in place.
                structure = structure with { Milestones = structure.Milestones.Add(clonedMilestone) };
            }
        }
        return (structure, keyMap);
    }

    /// <summary>
    /// Copies the customizations of every style stack from the source key to the target key; a
    /// stack left out here would leave that property unstyled on the copy.
    /// </summary>
    private IStaticGanttObjectStyle DuplicateStyle(IStaticGanttObjectStyle style, GanttMilestoneKey sourceKey, GanttMilestoneKey targetKey)
    {
        style = DuplicateStackCustomizations(style, style.FillColor, style.WithFillColor, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.BorderColor, style.WithBorderColor, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.BorderThickness, style.WithBorderThickness, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.LineThickness, style.WithLineThickness, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.LineDashStyle, style.WithLineDashStyle, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.MarkerKind, style.WithMarkerKind, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.Pattern, style.WithPattern, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.Format, style.WithFormat, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.LabelVisibility, style.WithLabelVisibility, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.LabelCalculation, style.WithLabelCalculation, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.LabelPlacement, style.WithLabelPlacement, sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.FontFamily, style.WithFontFamily, sourceKey, targetKey);
        // The text setters return ITextStaticStyle, so their result is cast back to the Gantt style.
        style = DuplicateStackCustomizations(style, style.FontColor, x => (IStaticGanttObjectStyle)style.WithFontColor(x), sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.FontSize, x => (IStaticGanttObjectStyle)style.WithFontSize(x), sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.FontStyle, x => (IStaticGanttObjectStyle)style.WithFontStyle(x), sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.FontWeight, x => (IStaticGanttObjectStyle)style.WithFontWeight(x), sourceKey, targetKey);
        style = DuplicateStackCustomizations(style, style.FontUnderline, x => (IStaticGanttObjectStyle)style.WithFontUnderline(x), sourceKey, targetKey);
        return style;
    }

    public GanttObject Resolve(GanttObject input)
    {
        // The structure step runs first because the style step needs the key map it returns.
        var (newStructure, keyMap) = ResolveStructure(input.Structure);
        var style = input.Style;
        // Only keys that got a new key in the map take part, and the fold passes each updated
        // style on to the next DuplicateStyle call.
        style = Milestones
            .Select(x => x.key)
            .Select(x => (key: x, newKey: keyMap.GetValue(x)))
            .Where(x => x.newKey.HasValue)
            .Aggregate(style, (s, x) => DuplicateStyle(s, x.key, x.newKey!.Value));

        return input.WithStructure(newStructure).WithStyle(style);
    }
}
