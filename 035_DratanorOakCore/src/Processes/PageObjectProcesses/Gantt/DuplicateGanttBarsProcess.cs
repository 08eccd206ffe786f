/*
 * Copies a set of Gantt bars into the activity a fixed number of positions from each bar's own
 * activity. Each copy gets fresh keys and the dates given for it, and then the source bar's style
 * customizations are copied onto it. Resolve first runs ResolveStructure, which builds the new
 * structure and a KeyMap from source keys to generated keys. That map then drives DuplicateStyle
 * for each bar whose key it contains. Copying stops at the first bar whose target activity index
 * falls outside the structure, and bars handled before it keep their copies.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses.Gantt;

public sealed partial class DuplicateGanttBarsProcess : IProcess<GanttObject, GanttObject>
{
    /// <summary>
    /// Stores its arguments unchanged. Bars pairs each source bar key with the start and end its
    /// copy should get, and DeltaActivityIndex is the activity offset applied to every bar.
    /// </summary>
    public DuplicateGanttBarsProcess(
        IUniqueCloner<Oak.Core.Gantt.GanttBar> uniqueCloner,
        ICustomizationDuplication customizationDuplication,
        ImmutableArray<(GanttBarKey bar, DateTime start, DateTime end)> bars,
        int deltaActivityIndex)
    {
        UniqueCloner = uniqueCloner;
        CustomizationDuplication = customizationDuplication;
        Bars = bars;
        DeltaActivityIndex = deltaActivityIndex;
    }

    public ImmutableArray<(GanttBarKey bar, DateTime start, DateTime end)> Bars { get; }

    public ICustomizationDuplication CustomizationDuplication { get; }

    public int DeltaActivityIndex { get; }

    public IUniqueCloner<Oak.Core.Gantt.GanttBar> UniqueCloner { get; }

    /// <summary>
    /// Copies one stack's customizations and passes the result through pipe to build an updated
    /// style. This only happens when the returned stack is a different instance; otherwise the
    /// incoming style is returned as is, so calls for many properties can be chained.
    /// </summary>
    IStaticGanttObjectStyle DuplicateStackCustomizations<[System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicConstructors |
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields |
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields |
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties |
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(
        IStaticGanttObjectStyle style,
        StaticCustomizationStack<TValue> stack,
        Func<StaticCustomizationStack<TValue>, IStaticGanttObjectStyle> pipe,
        GanttBarKey sourceKey,
        GanttBarKey targetKey)
    {
        var updatedStack = DuplicateStackCustomizations<TValue>(stack, sourceKey, targetKey);

        return ReferenceEquals(updatedStack, stack)
            ? style
            : updatedStack.Pipe(pipe);
    }

    /// <summary>
    /// Delegates to the stack's own duplication, giving it a callback that asks
    /// CustomizationDuplication to carry each customization over from the source bar key to the
    /// target key.
    /// </summary>
    StaticCustomizationStack<TValue> DuplicateStackCustomizations<[System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicConstructors |
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields |
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields |
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties |
            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(
        StaticCustomizationStack<TValue> stack,
        GanttBarKey sourceKey,
        GanttBarKey targetKey) =>
        stack.DuplicateStackCustomizations(x => CustomizationDuplication.DuplicateGanttBar(x, sourceKey, targetKey));

    (Oak.Core.Gantt.GanttStructure Structure, KeyMap KeyMap) ResolveStructure(Oak.Core.Gantt.GanttStructure structure)
    {
        // Collects the key mappings of every cloned bar across the loop; Resolve later looks up
        // each source key here to find its copy.
        var keyMap = KeyMap.Empty;

        foreach (var (bar, start, end) in Bars)
        {
            // First throws if no activity holds the key, so every key in Bars must already exist
            // in the structure as it stands after earlier iterations.
            var activity = structure
                .Swimlanes
                .SelectMany(x => x.Activities)
                .Where(x => x.Bars.Any(y => y.Key == bar))
                .First();

            var sourceBar = activity.Bars.Where(x => x.Key == bar).First();

            // New keys are generated for this bar and merged into the running map before cloning,
            // so the clone takes those keys.
            keyMap = keyMap.Merge(UniqueCloner.GenerateKeyMap(sourceBar));
            sourceBar = UniqueCloner.CloneWithKeyMap(sourceBar, keyMap);

            // The copy's dates come from the Bars entry, not from the source bar.
            sourceBar = sourceBar with
            {
                StartDate = start,
                EndDate = end
            };

            // For example, a source activity at global index 3 with DeltaActivityIndex -1 targets
            // index 2, and a delta of 0 puts the copy in the same activity.
            var activityIndex = structure.GetGlobalActivityIndex(activity.StructureKey) + DeltaActivityIndex;

            var tupleOrNull = structure.ActivityFromIndex(activityIndex);

            if (!tupleOrNull.HasValue)
            {
                // There is no activity to the left or to the right so we stop duplicating further bars
                return (structure, keyMap);
            }

            // From here activity is the target activity, not the source.
            activity = tupleOrNull.Value.Activity;

            // The copy is appended after the target activity's existing bars.
            var newActivity = activity with { Bars = activity.Bars.Add(sourceBar) };

            // Replace finds the old element by equality, so the activity and then its swimlane are
            // rebuilt and each swapped into its parent.
            var swimlane = structure.Swimlanes[tupleOrNull.Value.Swimlane];

            var newSwimlane = swimlane with { Activities = swimlane.Activities.Replace(activity, newActivity) };

            structure = structure with { Swimlanes = structure.Swimlanes.Replace(swimlane, newSwimlane) };
        }

        return (structure, keyMap);
    }

    /// <summary>
    /// Copies the customizations of every style stack from the source key to the target key; a
    /// stack left out here would leave that property unstyled on the copy.
    /// </summary>
    private IStaticGanttObjectStyle DuplicateStyle(IStaticGanttObjectStyle style, GanttBarKey sourceKey, GanttBarKey targetKey)
    {
        // Each setter is bound to the current style, so every result must be assigned back before
        // the next call or earlier stack updates would be lost.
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
        // The structure must be resolved first, because the key map it returns is what pairs each
        // source bar with its copy.
        var structureKeyMap = ResolveStructure(input.Structure);

        var structure = structureKeyMap.Structure;

        var keyMap = structureKeyMap.KeyMap;

        var style = input.Style;

        // Source keys with no entry in the map are skipped and get no style copy.
        foreach (var (old, @new) in Bars
            .Select(x => x.bar)
            .Select(x => (sourceKey: x, targetKey: keyMap.GetValue<GanttBarKey>(x)))
            .Where(x => x.targetKey.HasValue))
        {
            // @new is non-null here because the Where clause keeps only entries that have a value.
            style = DuplicateStyle(style, old, @new!.Value);
        }

        return input
            .WithStructure(structure)
            .WithStyle(style);
    }
}
