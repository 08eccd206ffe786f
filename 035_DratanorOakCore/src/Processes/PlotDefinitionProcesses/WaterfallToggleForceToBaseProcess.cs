/*
 * Toggles whether one category is forced to the base in a waterfall plot definition.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class WaterfallToggleForceToBaseProcess : IProcess<WaterfallPlotDefinition, WaterfallPlotDefinition>
{
    private readonly StructureDimensionKey _categoryKey;

    public WaterfallToggleForceToBaseProcess(StructureDimensionKey categoryKey)
    {
        _categoryKey = categoryKey;
    }

    public WaterfallPlotDefinition Resolve(WaterfallPlotDefinition input)
    {
        var list = input.ForceToBase;

        // The key's presence decides the direction. A key already in ForceToBase is removed, and
        // an absent key is added. Running the same process twice therefore returns the list to its
        // starting membership.
        if (list.Contains(_categoryKey))
            list = list.Remove(_categoryKey);
        else
            list = list.Add(_categoryKey);

        return input.WithForceToBase(list);
    }
}
