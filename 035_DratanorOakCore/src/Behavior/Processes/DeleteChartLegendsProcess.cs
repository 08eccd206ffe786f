/*
 * Visits the project's plot-reference page objects and returns null in place of those whose
 * PlotKey equals the stored plot definition key, keeping every other object as it is.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class DeleteChartLegendsProcess : IProcess<Project, Project>
    {
        private readonly PlotDefinitionKey _plotDefinitionKey;

        public DeleteChartLegendsProcess(PlotDefinitionKey plotDefinitionKey)
        {
            _plotDefinitionKey = plotDefinitionKey;
        }

        public Project Resolve(Project project)
        {
            project = project.VisitPageObject<IPlotReferencePageObject>((_, plotDefinitionReference) =>
            {
                // Only an exact PlotKey match reaches the null return; references to any other
                // plot keep their object.
                if (plotDefinitionReference.PlotKey != _plotDefinitionKey)
                {
                    return plotDefinitionReference;
                }

                return null;
            });

            return project;
        }
    }
}
