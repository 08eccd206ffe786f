/*
 * Builds a plot selection for the stored plot definition key, passing true to
 * PlotSelection.Create; Resolve never reads its input, so the prior selection has no effect.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyChartCategoryAxisProcess : IProcess<PlotSelectionResult, PlotSelection>
{
    private readonly PlotDefinitionKey _plotDefinitionKey;

    public SelectOnlyChartCategoryAxisProcess(PlotDefinitionKey plotDefinitionKey)
    {
        _plotDefinitionKey = plotDefinitionKey;
    }

    public PlotSelection Resolve(PlotSelectionResult input) => PlotSelection.Create(_plotDefinitionKey, true);
}
