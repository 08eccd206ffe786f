/*
 * Hides every label kind on the plot definition of a chart object found by key: series labels,
 * total labels, value-axis labels and category labels. All four changes are applied together
 * through ChangePlotDefinitionProcess. If no chart object has the key, the project is returned
 * unchanged.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class DisableChartObjectLabelsProcess
      : IProjectProcess, IProcess<Project, Project>
    {
        private readonly PageObjectKey _pageObjectKey;
        public DisableChartObjectLabelsProcess(PageObjectKey pageObjectKey)
        {
            _pageObjectKey = pageObjectKey;
        }

        /// <summary>
        /// The same change, run as the command context runs a project process.
        /// </summary>
        public Project Resolve(Project project) => ProcessProject(project);

        public Project ProcessProject(Project project)
        {
            if (!(project.FindPageObject<ChartObject>(_pageObjectKey) is { HasValue: true } result))
                return project;

            // The four steps run as one composite, in the listed order, on the plot definition
            // named by the chart's structure, and the resulting project replaces the input.
            project = new ChangePlotDefinitionProcess(
              result.Value.Result.Structure.PlotDefinition.Key,
              CompositeProcess.Create<IPlotDefinition>(
                new DisableSeriesLabelsProcess(),
                new SetLabelVisibilityProcess(false, new AllTotalLabelsCustomizationTarget()),
                new SetLabelVisibilityProcess(false, new AllValueAxisLabelCustomizationTarget()),
                new SetLabelVisibilityProcess(false, new AllCategoryLabelCustomizationTarget())
              )
            ).Resolve(project);

            return project;
        }
    }
}
