/*
 * Replaces the label of one bracket in a Gantt object and applies the operation's text style mode
 * to that bracket's label. Resolve builds a new structure and a new style from the input, then
 * attaches both through WithStructure and WithStyle.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttBracketLabelProcess(GanttBracketKey bracketKey, TextContentSetOperation value) : IProcess<GanttObject, GanttObject>
{
    public GanttBracketKey BracketKey { get; } = bracketKey;
    public TextContentSetOperation Value { get; } = value;

    private GanttBracket MapBracket(GanttBracket bracket)
    {
        // Brackets with another key pass through as they are; if no key matches, no label changes,
        // but the style step still runs for the key.
        if (bracket.Key != BracketKey) return bracket;
        return bracket with { Label = Value.Content };
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        // The bracket list is rebuilt in its original order, with only matching entries replaced.
        return structure with { Brackets = [..structure.Brackets.Select(MapBracket)] };
    }

    private IStaticGanttObjectStyle ResolveStyle(IStaticGanttObjectStyle style)
    {
        var target = new GanttBracketLabelCustomizationTarget(BracketKey);
        return style.ApplyDataTextStyle(target, Value.TextStyleSetMode);
    }

    public GanttObject Resolve(GanttObject input)
    {
        var newStructure = ResolveStructure(input.Structure);
        var newStyle = ResolveStyle(input.Style);
        return input
            .WithStructure(newStructure)
            .WithStyle(newStyle);
    }
}
