using System.Linq;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    /// <summary>
    /// What the toolbox toggles read from a chart to pick their icons.
    /// </summary>
    public static class ToolboxHelper
    {
        /// <summary>
        /// A value axis runs horizontally in a horizontal (bar) chart: true when the plot definition
        /// that holds the axis, among the page object's plots, is horizontal.
        /// </summary>
        public static bool IsValueAxisHorizontal(IResultInspector resultInspector, IModifiablePageObjectResult pageObjectResult, ValueAxisKey valueAxisKey)
        {
            var plotDefinitionKey = resultInspector.FindValueAxisSettings(valueAxisKey)?.PlotDefinitionKey;
            var plotDefinition = (pageObjectResult as IPlotPageObjectResult)?.PlotDefinitions
                .FirstOrDefault(x => x != null && x.PlotDefinitionKey == plotDefinitionKey)?.PlotDefinition;

            return plotDefinition?.ChartDirection == ChartDirection.Horizontal;
        }
    }
}
