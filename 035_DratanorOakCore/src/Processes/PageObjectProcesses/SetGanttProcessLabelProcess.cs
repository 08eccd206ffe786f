/*
 * Replaces the label text of one Gantt process and applies the text styling mode that comes with
 * it. The structure is rebuilt top-down, from swimlanes to activities to processes, with only
 * matching processes changed. The style is updated separately under a target keyed to the same
 * process, and both results are written into a copy of the object.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttProcessLabelProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttProcessLabelProcess(GanttProcessKey processKey,TextContentSetOperation value)
    {
        ProcessKey = processKey;
        Value = value;
    }

    public GanttProcessKey ProcessKey { get; }
    public TextContentSetOperation Value { get; }

    /// <summary>
    /// Activities are rebuilt whether or not they contain the process, so every level of the
    /// structure is a new copy.
    /// </summary>
    private GanttActivity MapActivity(GanttActivity activity)
    {
        return activity with {Processes = activity.Processes.Select(MapProcess).ToFunctionalList()};
    }
    
    private GanttProcess MapProcess(GanttProcess process)
    {
        // Processes are matched by key equality. Every process with an equal key gets the label,
        // so duplicate keys all change. If nothing matches, the structure is rebuilt with
        // unchanged content.
        if (process.Key != ProcessKey)
        {
            return process;
        }
        
        return process with {Label = Value.Content};
    }
    
    private GanttSwimlane MapSwimlane(GanttSwimlane swimlane)
    {
        return swimlane with {Activities = swimlane.Activities.Select(MapActivity).ToImmutableList()};
    }
    
    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with {Swimlanes = structure.Swimlanes.Select(MapSwimlane).ToImmutableList()};
    }
    
    private IStaticGanttObjectStyle ResolveStyle(IStaticGanttObjectStyle style)
    {
        // This target addresses only this process's label, so the text style does not reach other
        // processes.
        var target = new GanttProcessLabelCustomizationTarget(ProcessKey);
        return style.ApplyDataTextStyle(target,Value.TextStyleSetMode);
    }
    
    public GanttObject Resolve(GanttObject input)
    {
        // Structure and style are both derived from the original input and applied afterwards, so
        // their order does not matter.
        var structure = ResolveStructure(input.Structure);
        var style = ResolveStyle(input.Style);

        return input.WithStructure(structure).WithStyle(style);
    }
}
