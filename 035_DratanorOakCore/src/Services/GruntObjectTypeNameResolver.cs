/*
 * Maps a page object to a display name by its runtime type: fixed labels for known types, the
 * resolved plot definition name plus " Chart" for charts, otherwise the object's own name or
 * "Object".
 */
namespace Dratanor.Oak.Core.Services;

using Dratanor.Oak.Core.DocumentModel;

public static class GruntObjectTypeNameResolver {
    public static string Resolve(IPageObject pageObject, IPlotDefinitionNameResolver plotDefinitionNameResolver)
        => pageObject switch {
            TableObject => "Table",
            GanttObject => "Gantt Chart",
            ChartObject chart => plotDefinitionNameResolver.ResolveName(chart.Structure.PlotDefinition.Key) + " Chart",
            ChartLegendObject => "Chart Legend",
            ErrorPageObject => "Error",
            _ => pageObject.Name ?? "Object"
        };
}
