/*
 * Duplicates chosen brackets of a Gantt object and carries their style customizations over to the
 * copies. Resolve first calls ResolveStructure. That method clones each requested bracket found in
 * the structure, gives the clone the requested start and end dates, and appends it. It also builds
 * a KeyMap from old keys to new keys. Resolve then looks up each requested key in that map and,
 * for each key that got a new one, runs DuplicateStyle to copy every style stack's customizations
 * from the old bracket key to the new one.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Duplication;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed partial class DuplicateGanttBracketsProcess : IProcess<GanttObject, GanttObject>
{
    /// <summary>
    /// Each brackets entry names a source bracket by key and the dates its copy takes; copies are
    /// appended in the order of the entries.
    /// </summary>
    public DuplicateGanttBracketsProcess(
        IUniqueCloner<GanttBracket> bracketCloner,
        ICustomizationDuplication customizationDuplication,
        ImmutableArray<(GanttBracketKey key, DateTime startDate, DateTime endDate)> brackets)
    {
        BracketCloner = bracketCloner;
        CustomizationDuplication = customizationDuplication;
        Brackets = brackets;
    }

    public IUniqueCloner<GanttBracket> BracketCloner { get; }
    public ImmutableArray<(GanttBracketKey key, DateTime startDate, DateTime endDate)> Brackets { get; }
    public ICustomizationDuplication CustomizationDuplication { get; }

    /// <summary>
    /// Copies one stack's customizations and writes the result back into the style through pipe,
    /// which is the matching With setter for that stack.
    /// </summary>
    private IStaticGanttObjectStyle DuplicateStackCustomizations<TValue>(
        IStaticGanttObjectStyle style,
        StaticCustomizationStack<TValue> stack,
        Func<StaticCustomizationStack<TValue>, IStaticGanttObjectStyle> pipe,
        GanttBracketKey sourceKey,
        GanttBracketKey targetKey)
    {
        var duplicatedStack = DuplicateStackCustomizations(stack, sourceKey, targetKey);
        // A stack returned as the same instance means nothing was copied, so the current style is
        // kept instead of being rebuilt through the setter.
        return ReferenceEquals(duplicatedStack, stack) ? style : duplicatedStack.Pipe(pipe);
    }

    private StaticCustomizationStack<TValue> DuplicateStackCustomizations<TValue>(
        StaticCustomizationStack<TValue> stack,
        GanttBracketKey sourceKey,
        GanttBracketKey targetKey)
    {
        // The callback given to the stack turns a customization into its copy for the target key,
        // and the stack applies it to its entries.
        return stack.DuplicateStackCustomizations(x => CustomizationDuplication.DuplicateGanttBracket(x, sourceKey, targetKey));
    }

    private (GanttStructure structure, KeyMap keyMap) ResolveStructure(GanttStructure structure)
    {
        // Starts empty and grows with each cloned bracket, so it ends holding the old-to-new keys
        // of every bracket that was found.
        var keyMap = KeyMap.Empty;
        foreach (var duplicatedBracket in Brackets)
        {
            // A requested key with no matching bracket gives null and is skipped; it adds nothing
            // to the key map, so Resolve copies no style for it either.
            var bracket = structure.Brackets.FirstOrDefault(x => x.Key == duplicatedBracket.key);
            if (bracket != null)
            {
                // The bracket's new keys are merged in before cloning so that CloneWithKeyMap can
                // read them from the accumulated map.
                keyMap = keyMap.Merge(BracketCloner.GenerateKeyMap(bracket));

                var clonedBracket = BracketCloner.CloneWithKeyMap(bracket, keyMap);
                // Only the dates come from the request; all other values come from the clone.
                clonedBracket = clonedBracket with
                {
                    StartDate = duplicatedBracket.startDate,
                    EndDate = duplicatedBracket.endDate
                };
                // The copy is appended after the existing brackets, and the source bracket stays
                // where it was.
                structure = structure with { Brackets = structure.Brackets.Add(clonedBracket) };
            }
        }
        return (structure, keyMap);
    }

    /// <summary>
    /// Copies the customizations of every style stack from the source key to the target key; a
    /// stack left out here would leave that property unstyled on the copy.
    /// </summary>
    private IStaticGanttObjectStyle DuplicateStyle(IStaticGanttObjectStyle style, GanttBracketKey sourceKey, GanttBracketKey targetKey)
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
        var (structure, keyMap) = ResolveStructure(input.Structure);
        var style = input.Style;
        // Example: requesting keys A and B where only A exists in the structure leaves one pair
        // (A, A'), so DuplicateStyle runs once; the fold passes each updated style on to the next
        // call.
        style = Brackets
            .Select(x => x.key)
            .Select(x => (key: x, newKey: keyMap.GetValue(x)))
            .Where(x => x.newKey.HasValue)
            .Aggregate(style, (s, x) => DuplicateStyle(s, x.key, x.newKey!.Value));

        return input.WithStructure(structure).WithStyle(style);
    }
}
