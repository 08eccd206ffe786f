/*
 * Duplicates listed Gantt processes inside a GanttObject and copies their styling to the copies.
 * Resolve first calls ResolveStructure. It clones each process with fresh keys, gives the clone
 * the listed start and end dates, and adds it to the activity a fixed index offset away from its
 * source. The KeyMap gathered there then drives DuplicateStyle, which copies every style
 * customization stack from each source key to its new key.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed partial class DuplicateGanttProcessesProcess(
    IUniqueCloner<GanttProcess> cloner,
    ICustomizationDuplication customizationDuplication,
    ImmutableArray<(GanttProcessKey, DateTime, DateTime)> processes,
    int deltaActivityIndex) : IProcess<GanttObject, GanttObject>
{
    public IUniqueCloner<GanttProcess> Cloner => cloner;

    public ICustomizationDuplication CustomizationDuplication => customizationDuplication;

    /// <summary>
    /// Added to the source activity's global index to pick the activity that receives each copy; 0
    /// keeps the copy in its source activity.
    /// </summary>
    public int DeltaActivityIndex => deltaActivityIndex;

    /// <summary>
    /// Each tuple holds a source process key, then the start date and end date given to its copy.
    /// </summary>
    public ImmutableArray<(GanttProcessKey, DateTime, DateTime)> Processes => processes;

    private IStaticGanttObjectStyle DuplicateStackCustomizations<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(
        IStaticGanttObjectStyle style,
        StaticCustomizationStack<TValue> stack,
        Func<StaticCustomizationStack<TValue>, IStaticGanttObjectStyle> pipe,
        GanttProcessKey sourceKey,
        GanttProcessKey targetKey)
    {
        var newStack = DuplicateStackCustomizations(stack, sourceKey, targetKey);

        // An unchanged stack reference is taken to mean nothing was copied, so the style is
        // returned as is rather than rebuilt through the setter.
        return ReferenceEquals(newStack, stack)
            ? style
            : newStack.Pipe(pipe);
    }

    private StaticCustomizationStack<TValue> DuplicateStackCustomizations<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>
        (StaticCustomizationStack<TValue> stack, GanttProcessKey sourceKey, GanttProcessKey targetKey)
    {
        // Passes each customization of the stack, with both keys, to DuplicateGanttProcess and
        // lets the shared helper assemble the resulting stack.
        return StaticCustomizationDuplication
            .DuplicateStackCustomizations(stack, x => CustomizationDuplication
                .DuplicateGanttProcess(x, sourceKey, targetKey));
    }

    private (GanttStructure Structure, KeyMap Keys) ResolveStructure(GanttStructure structure)
    {
        // Gathers the key mappings of every cloned process so Resolve can map each source key to
        // its copy's key.
        var keys = KeyMap.Empty;

        foreach (var process in Processes)
        {
            // Searches all swimlanes for the first activity holding a process with the source key;
            // First throws InvalidOperationException if none does.
            var activity = structure.Swimlanes
                .SelectMany(x => x.Activities).Where(x => x.Processes
                    .Any(y => y.Key == process.Item1)).First();

            var pull = activity.Processes.Where(x => x.Key == process.Item1).First();

            // The generated map is merged before cloning, so the clone gets fresh keys while
            // entries from earlier processes are kept.
            keys = keys.Merge(Cloner.GenerateKeyMap(pull));

            pull = Cloner.CloneWithKeyMap(pull, keys);

            pull = pull with
            {
                StartDate = process.Item2,
                EndDate = process.Item3
            };

            // Example: a source activity at global index 3 with DeltaActivityIndex 1 sends the
            // copy to index 4.
            var activityIndex = structure.GetGlobalActivityIndex(activity.StructureKey) + DeltaActivityIndex;

            var result = structure.ActivityFromIndex(activityIndex);

            // With no activity at the target index, the loop stops and later processes are not
            // copied, though this process's keys are already in the map.
            if (result is null)
            {
                return (structure, keys);
            }

            activity = result.Value.Activity;

            // Rebuilds activity, swimlane and structure in turn, since Replace swaps old instances
            // for new ones; reassigning structure lets later iterations see copies already added.
            var newActivity = activity with { Processes = activity.Processes.Add(pull) };

            var swimlane = structure.Swimlanes[result.Value.Swimlane];
            var newSwimlane = swimlane with
            {
                Activities = swimlane.Activities.Replace(activity, newActivity)
            };

            structure = structure with { Swimlanes = structure.Swimlanes.Replace(swimlane, newSwimlane) };
        }

        return (structure, keys);
    }

    /// <summary>
    /// Copies the customizations of every style stack from the source key to the target key; a
    /// stack left out here would leave that property unstyled on the copy.
    /// </summary>
    private IStaticGanttObjectStyle DuplicateStyle(IStaticGanttObjectStyle style, GanttProcessKey sourceKey, GanttProcessKey targetKey)
    {
        // Each setter is bound to the style returned by the line before, so every stack is applied
        // in turn onto one accumulating style.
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
        // Structure goes first because the key map it returns supplies the target keys for style
        // duplication.
        var (structure, keyMap) = ResolveStructure(input.Structure);

        var style = input.Style;

        // Source keys with no entry in the map are skipped.
        var customizedKeys = Processes
            .Select(x => x.Item1)
            .Select(x => (Key: x, NewKey: keyMap.GetValue(x)))
            .Where(x => x.NewKey.HasValue);

        // Each DuplicateStyle call starts from the style produced by the previous key.
        style = customizedKeys.Aggregate(
            style, 
            (s, x) => DuplicateStyle(s, x.Key, x.NewKey!.Value));

        return input
            .WithStructure(structure)
            .WithStyle(style);
    }
}
