/*
 * Selects a single legend series on one plot. Resolve ignores the incoming plot selection and
 * returns a new one, built from the stored plot definition key and a SingleSeriesSelection for the
 * stored series key.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyLegendSeriesProcess : IProcess<PlotSelectionResult, PlotSelection>
{
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly SeriesKey _seriesKey;

    public SelectOnlyLegendSeriesProcess(PlotDefinitionKey plotDefinitionKey, SeriesKey seriesKey)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _seriesKey = seriesKey;
    }

    public PlotSelection Resolve(PlotSelectionResult input)
    {
        return PlotSelection.Create(_plotDefinitionKey, new SingleSeriesSelection(_seriesKey));
    }
}
