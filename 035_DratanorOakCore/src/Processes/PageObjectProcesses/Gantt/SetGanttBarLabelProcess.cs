/*
 * Sets the label of the bar keyed BarKey to the content of a text set operation, and applies that
 * operation's text style mode to customizations aimed at the bar's label. Resolve updates the
 * structure and the style independently. The structure pass walks swimlanes, activities and bars,
 * and changes only bars whose key matches.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses.Gantt;

using TStyle = IStaticGanttObjectStyle;

public sealed class SetGanttBarLabelProcess : IProcess<GanttObject, GanttObject>
{
    public SetGanttBarLabelProcess(GanttBarKey barKey, TextContentSetOperation value)
    {
        BarKey = barKey;
        Value = value;
    }

    public GanttBarKey BarKey { get; }

    public TextContentSetOperation Value { get; }

    GanttActivity MapActivity(GanttActivity activity)
    {
        return activity with
        {
            Bars = activity.Bars.Select(MapBar).ToFunctionalList()
        };
    }

    GanttBar MapBar(GanttBar bar)
    {
        // Every bar with a matching key is relabelled, not just the first one found.
        if (bar.Key != BarKey) return bar;

        return bar with { Label = Value.Content };
    }

    GanttSwimlane MapSwimlane(GanttSwimlane swimlane)
    {
        return swimlane with
        {
            Activities = swimlane.Activities.Select(MapActivity).ToImmutableList()
        };
    }

    GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with
        {
            Swimlanes = structure.Swimlanes.Select(MapSwimlane).ToImmutableList()
        };
    }

    TStyle ResolveStyle(TStyle style)
    {
        // The style change targets the label through a customization target built from BarKey, and
        // it is applied even when no bar has that key.
        var customizationTarget = new GanttBarLabelCustomizationTarget(BarKey);

        return style.ApplyDataTextStyle(customizationTarget, Value.TextStyleSetMode);
    }

    public GanttObject Resolve(GanttObject input)
    {
        var structure = ResolveStructure(input.Structure);
        var style = ResolveStyle(input.Style);

        return input
            .WithStructure(structure)
            .WithStyle(style);
    }
}
