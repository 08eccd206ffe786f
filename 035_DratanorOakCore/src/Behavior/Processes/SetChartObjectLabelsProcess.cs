/*
 * Sets label placement for four kinds of chart labels on one chart object in a project: category
 * axis labels, value axis labels, series labels and totals labels. The chart object is looked up
 * by page object key, and its plot definition key is read from the chart's structure. Four
 * SetLabelPlacementProcess steps, one per label kind, are grouped into a CompositeProcess over the
 * plot definition. ChangePlotDefinitionProcess applies that group to the matching plot definition,
 * and the updated project is returned.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    /// <summary>
    /// A project process that is configured once in its constructor and then applied through
    /// ProcessProject.
    /// </summary>
    public sealed class SetChartObjectLabelsProcess : IProjectProcess
    {
        private readonly ILabelPlacement _categoryAxisLabelPlacement;
        private readonly PageObjectKey _pageObjectKey;
        private readonly ILabelPlacement _segmentLabelPlacement;
        private readonly ILabelPlacement _totalsLabelPlacement;

        private readonly ILabelPlacement _valueAxisLabelPlacement;

        /// <summary>
        /// The value axis, segment and totals placements throw ArgumentNullException when null.
        /// </summary>
        public SetChartObjectLabelsProcess(PageObjectKey pageObjectKey, ILabelPlacement categoryAxisLabelPlacement, ILabelPlacement valueAxisLabelPlacement, ILabelPlacement segmentLabelPlacement, ILabelPlacement totalsLabelPlacement)
        {
            _pageObjectKey = pageObjectKey;
            _categoryAxisLabelPlacement = categoryAxisLabelPlacement;
            _valueAxisLabelPlacement = valueAxisLabelPlacement ??
                                       throw new System.ArgumentNullException(nameof(valueAxisLabelPlacement));
            _segmentLabelPlacement = segmentLabelPlacement ??
                                     throw new System.ArgumentNullException(nameof(segmentLabelPlacement));
            _totalsLabelPlacement = totalsLabelPlacement ??
                                    throw new System.ArgumentNullException(nameof(totalsLabelPlacement));
        }

        public Project ProcessProject(Project project)
        {
            var chartObject = project.FindPageObject<ChartObject>(_pageObjectKey);

            // A missing chart object is not an error: the project is returned unchanged.
            if (!chartObject.HasValue)
            {
                return project;
            }

            // The composite steps act on a plot definition, not the project, so the chart's plot
            // definition key is needed to target them.
            var plotDefinitionKey = chartObject.Value.Result.Structure.PlotDefinition.Key;

            // Segment placement goes to every series through AllSeriesCustomizationTarget.
            var processes = new CompositeProcess<IPlotDefinition>(
                // Sets label placement for Category labels
                new SetLabelPlacementProcess(_categoryAxisLabelPlacement,
                    new AllCategoryLabelCustomizationTarget()),

                // Sets label placement for Value Axis labels
                new SetLabelPlacementProcess(_valueAxisLabelPlacement,
                    new AllValueAxisLabelCustomizationTarget()),

                new SetLabelPlacementProcess(_segmentLabelPlacement,
                    new AllSeriesCustomizationTarget()),

                // Sets label placement for Totals labels
                new SetLabelPlacementProcess(_totalsLabelPlacement,
                    new AllTotalLabelsCustomizationTarget())
            );

            // ChangePlotDefinitionProcess locates the definition by key and runs the composite on
            // it.
            project = new ChangePlotDefinitionProcess(plotDefinitionKey, processes).ProcessProject(project);

            return project;
        }
    }
}
