/*
 * Removes from a project each page object that refers to the plot definition key given at
 * construction. References to any other plot definition are returned unchanged.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class RemovePlotReferencePageObjectsProcess : IProcess<Project, Project>
{
    private readonly PlotDefinitionKey _plotKey;

    public RemovePlotReferencePageObjectsProcess(PlotDefinitionKey plotKey)
    {
        _plotKey = plotKey;
    }

    public Project Resolve(Project project)
    {
        project = project.VisitPageObject<IPlotReferencePageObject>(plotDefinitionReference =>
        {
            // A match returns null below, so the visit drops it.
            if (plotDefinitionReference.PlotKey != _plotKey)
            {
                return plotDefinitionReference;
            }

            return null;
        });

        return project;
    }
}
