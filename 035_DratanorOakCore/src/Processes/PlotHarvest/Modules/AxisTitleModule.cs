using Dratanor.Foundation;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

/// <summary>
/// Provides methods for harvesting axis titles from rendered views
/// to be displayed above/next to charts.
/// </summary>
public static class AxisTitleModule
{
    /// <summary>
    /// Harvests the axis title within a chart path, and converts it into a <see cref="ChartLabel"/>.
    /// </summary>
    /// <param name="nodePath">Path to a chart node.</param>
    /// <param name="properties">Property resolver for the node.</param>
    /// <param name="renderer">Used to render the label text element.</param>
    /// <returns>A <see cref="ChartLabel"/> describing the axis title, or null if missing.</returns>
    public static ChartLabel? HarvestAxisTitle(ISyntaxNodePath nodePath, ISyntaxPropertyResolver properties, SyntaxTreeRenderer renderer)
    {
        // Exactly one axis title child is expected; ExclusiveOrDefault gives null when it is not
        // found, so the chart gets no title.
        var path = nodePath.GetDirectDescendents<AxisTitleLabelAnnotation>().ExclusiveOrDefault();
        if (path is null)
            return null;
        
        // The label is built from the title's path, not the chart's, so its properties resolve
        // from the title node.
        return path.Pipe(x => ChartLabelModule.CreateChartLabel(x, renderer, properties));
    }
}
