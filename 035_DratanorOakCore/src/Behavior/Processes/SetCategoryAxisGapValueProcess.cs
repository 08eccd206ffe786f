using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Chart;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    /// <summary>
    /// Replaces the gap size of one plot in one page object and returns every other page object and
    /// plot unchanged.
    /// </summary>
    public sealed class SetCategoryAxisGapValueProcess : ProjectVisitorProcess
    {
        public SetCategoryAxisGapValueProcess(PageObjectKey pageObjectKey, PlotDefinitionKey plotKey, Modification.ModableValue<double, SizeSettingMode> value)
        {
            PageObjectKey = pageObjectKey;
            PlotKey = plotKey;
            Value = value;
        }


        /// <summary>
        /// Gets the page object key.
        /// </summary>
        /// <value>
        /// The page object key.
        /// </value>
        public PageObjectKey PageObjectKey
        { get; }

        /// <summary>
        /// Gets the plot key.
        /// </summary>
        /// <value>
        /// The plot key.
        /// </value>
        public PlotDefinitionKey PlotKey
        { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public Modification.ModableValue<double, SizeSettingMode> Value
        { get; }

        /// <summary>
        /// Filter the specified page object.
        /// </summary>
        /// <param name="pageObject">The page object.</param>
        /// <returns></returns>
        protected override IPageObject VisitPageObject(IPageObject pageObject)
        {
            // Page objects with another key are returned as they are, so their plots are never
            // visited.
            if (pageObject.Key != PageObjectKey)
            {
                return pageObject;
            }

            return base.VisitPageObject(pageObject);
        }

        /// <summary>
        /// Filter a specific plot definition
        /// </summary>
        /// <param name="plotDefinition">The plot definition.</param>
        /// <returns></returns>
        protected override IPlotDefinition VisitPlotDefinition(IPlotDefinition plotDefinition)
        {
            // Only the plot with the matching key is changed, and other plots keep their
            // instances.
            if (plotDefinition.Key != PlotKey)
            {
                return plotDefinition;
            }

            // Column types take the value as width, bar types as height, and bar-with-line types
            // as size. A plot of any other type falls through the chain and comes back unchanged.
            return (plotDefinition as StackedColumnPlotDefinition)?.WithWidth(Value) ??
                   (plotDefinition as ClusteredColumnPlotDefinition)?.WithWidth(Value) ??
                   (plotDefinition as Stacked100ColumnPlotDefinition)?.WithWidth(Value) ??
                   (plotDefinition as WaterfallPlotDefinition)?.WithWidth(Value) ??
                   (plotDefinition as StackedBarPlotDefinition)?.WithHeight(Value) ??
                   (plotDefinition as ClusteredBarPlotDefinition)?.WithHeight(Value) ??
                   (plotDefinition as Stacked100BarPlotDefinition)?.WithHeight(Value) ??
                   (plotDefinition as StackedBarWithLinePlotDefinition)?.WithSize(Value) ??
                   (plotDefinition as ClusteredBarWithLinePlotDefinition)?.WithSize(Value) ??
                   plotDefinition;
        }
    }
}
