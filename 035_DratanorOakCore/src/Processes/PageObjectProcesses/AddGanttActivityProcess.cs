/*
 * Appends a new Gantt activity to the last swimlane of a Gantt object, or creates a first swimlane
 * to hold it when there are none. Resolve rebuilds the structure through record `with` copies.
 * ResolveStructure hands the swimlane list to the list overload, which picks the swimlane to
 * change, and the single-swimlane overload adds the activity. The new activity carries Key, a
 * "Description" text, empty texts, no processes or bars, and the indentation of the activity
 * before it.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class AddGanttActivityProcess
    : IProcess<GanttObject, GanttObject>
{
    private readonly IUniqueKeyGenerator<GanttSwimlaneKey> _swimlaneKeyGenerator;
    
    public AddGanttActivityProcess(
        IUniqueKeyGenerator<GanttSwimlaneKey> swimlaneKeyGenerator,
        StructureDimensionKey key)
    {
        _swimlaneKeyGenerator = swimlaneKeyGenerator;
        Key = key;
    }
    
    public StructureDimensionKey Key { get; }

    /// <summary>
    /// The indentation level is passed in by the caller, which takes it from the swimlane's current
    /// last activity.
    /// </summary>
    private GanttActivity CreateActivity(int indentationLevel)
    {
        return new GanttActivity(
            Key,
            Text.FromString("Description"),
            Text.Empty,
            Text.Empty,
            FunctionalList<GanttProcess>.Empty,
            FunctionalList<GanttBar>.Empty,
            indentationLevel
        );
    }
    
    private GanttStructure ResolveStructure(GanttStructure structure)
    {
        return structure with
        {
            Swimlanes = ResolveSwimlanes(structure.Swimlanes),
        };
    }

    private GanttSwimlane ResolveSwimlanes(GanttSwimlane swimlane)
    {
        // The new row takes the last activity's nesting level, so with activities at levels 0 and
        // 2 it gets 2; an empty swimlane gives 0.
        var indentation = swimlane.Activities.Any() ? swimlane.Activities.Last().IndentationLevel : 0;
        
        return swimlane with
        {
            Activities = swimlane.Activities.Add(CreateActivity(indentation))
        };
    }

    private ImmutableList<GanttSwimlane> ResolveSwimlanes(ImmutableList<GanttSwimlane> swimlanes)
    {
        if (swimlanes.IsEmpty)
        {
            // The key generator is only called on this path, when the structure has no swimlanes
            // yet.
            return ImmutableList.Create(ResolveSwimlanes(GanttSwimlane.Create(_swimlaneKeyGenerator.GetNext())));
        }
        
        var last = swimlanes.Last();
        // The updated copy of the last swimlane takes its place in the returned list.
        return swimlanes.Replace(last, ResolveSwimlanes(last));
    } 
    
    public GanttObject Resolve(GanttObject input)
    {
        var structure = ResolveStructure(input.Structure);
        
        return input.WithStructure(structure);
    }
}
