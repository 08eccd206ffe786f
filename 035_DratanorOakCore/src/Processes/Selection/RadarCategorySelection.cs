/*
 * Picks the radar category process for a cycle gesture. It returns a SelectRadarCategoryProcess
 * only when the mode is Cycle, a category key is given and the inspector finds a radar plot
 * definition for the key; in every other case it returns null.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
namespace Dratanor.Oak.Core.Processes.Selection;

public static class RadarCategorySelection
{
    public static IProcess<PlotSelectionResult, PlotSelection>? TryCreateForRadar(
        PlotDefinitionKey plotDefinitionKey,
        StructureDimensionKey? categoryKey,
        SelectionMode mode,
        IResultInspector resultInspector)
    {
        if (mode != SelectionMode.Cycle || categoryKey is null) {
            return null;
        }

        if (resultInspector.FindPlotDefinition(plotDefinitionKey)?.PlotDefinition is not RadarPlotDefinition) {
            return null;
        }

        return new SelectRadarCategoryProcess(plotDefinitionKey, categoryKey.Value);
    }
}
