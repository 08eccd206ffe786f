/*
 * Replaces the label of one milestone in a Gantt object and applies the operation's text style
 * mode to that milestone's label. Resolve builds a new structure and a new style from the input,
 * then attaches both through WithStructure and WithStyle.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttMilestoneLabelProcess(GanttMilestoneKey milestoneKey, TextContentSetOperation value) : IProcess<GanttObject, GanttObject>
{
    public GanttMilestoneKey MilestoneKey { get; } = milestoneKey;
    public TextContentSetOperation Value { get; } = value;

    private GanttMilestone MapMilestones(GanttMilestone milestone)
    {
        // Milestones with another key pass through as they are; if no key matches, no label
        // changes, but the style step still runs for the key.
        if (milestone.Key != MilestoneKey) return milestone;
        return milestone with { Label = Value.Content };
    }

    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        // The milestone list is rebuilt in its original order, with only matching entries
        // replaced.
        return structure with { Milestones = [.. structure.Milestones.Select(MapMilestones)] };
    }

    private IStaticGanttObjectStyle ResolveStyle(IStaticGanttObjectStyle style)
    {
        var target = new GanttMilestoneLabelCustomizationTarget(MilestoneKey);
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
