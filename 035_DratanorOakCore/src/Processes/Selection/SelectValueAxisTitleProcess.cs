/*
 * Produces a plot selection for the given plot definition that selects the title of one value
 * axis. The existing selection passed to Resolve plays no part, and the constructor takes the axis
 * key before the plot key.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectValueAxisTitleProcess : IProcess<PlotSelectionResult, PlotSelection>
{
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly ValueAxisKey _valueAxisKey;

    public SelectValueAxisTitleProcess(ValueAxisKey valueAxisKey, PlotDefinitionKey plotDefinitionKey)
    {
        _valueAxisKey = valueAxisKey;
        _plotDefinitionKey = plotDefinitionKey;
    }

    public PlotSelection Resolve(PlotSelectionResult input)
    {
        return PlotSelection.Create(_plotDefinitionKey, new ValueAxisTitleSelection(_valueAxisKey));
    }
}
