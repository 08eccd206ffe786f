/*
 * Turns any input into a selection of this plot's gridlines in the configured direction, without
 * consulting the selection already held in the input.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectGridlineProcess(PlotDefinitionKey plotDefinitionKey, ChartDirection direction)
    : IProcess<PlotSelectionResult, PlotSelection>
{
    public ChartDirection Direction => direction;

    public PlotSelection Resolve(PlotSelectionResult input) =>
        PlotSelection.Create(plotDefinitionKey, new PlotGridlineSelection(Direction));
}
