/*
 * A process that returns the Gantt object with its structure's columns resized from a key-to-size
 * map, applied through WithStructure.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Elements.Primitives;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes;

public sealed class ResizeGanttColumnProcess(ImmutableDictionary<StructureDimensionKey, GridLength> sizes) :
    IProcess<GanttObject, GanttObject>
{
    public ImmutableDictionary<StructureDimensionKey, GridLength> Sizes { get; } = sizes;

    public GanttObject Resolve(GanttObject input)
    {
        var structure = input.Structure;
        var columns = structure.Columns;
        // A column whose key is missing from Sizes keeps its size, and map keys with no matching
        // column are ignored, so an empty map leaves every size as it was.
        columns = [.. columns.Select(x => Sizes.TryGetValue(x.StructureKey, out var size) ? x with { Size = size } : x)];
        structure = structure with { Columns = columns };

        return input.WithStructure(structure);
    }
}
