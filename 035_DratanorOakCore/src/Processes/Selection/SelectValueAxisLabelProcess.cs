/*
 * Produces a plot selection for the given plot definition that selects the label of one value
 * axis. The plot selection result passed in is ignored, so the outcome never combines with what
 * was selected before.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectValueAxisLabelProcess : IProcess<PlotSelectionResult, PlotSelection>
{
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly ValueAxisKey _valueAxisKey;

    public SelectValueAxisLabelProcess(ValueAxisKey valueAxisKey, PlotDefinitionKey plotDefinitionKey)
    {
        _valueAxisKey = valueAxisKey;
        _plotDefinitionKey = plotDefinitionKey;
    }

    public PlotSelection Resolve(PlotSelectionResult input)
    {
        return PlotSelection.Create(_plotDefinitionKey, new ValueAxisLabelSelection(_valueAxisKey));
    }
}
