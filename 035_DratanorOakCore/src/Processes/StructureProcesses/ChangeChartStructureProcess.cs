/*
 * Replaces the structure of one chart in a project and returns the rebuilt project. The project
 * visitor passes each ChartObject it reaches to a callback, and only the chart whose key matches
 * gets the new structure.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.StructureProcesses;

public sealed class ChangeChartStructureProcess : IProcess<Project, Project>
{
    private readonly ChartStructure _newStructure;
    private readonly PageObjectKey _pageObjectKey;

    public ChangeChartStructureProcess(PageObjectKey pageObjectKey, ChartStructure newStructure)
    {
        _pageObjectKey = pageObjectKey;
        _newStructure = newStructure;
    }

    public Project Resolve(Project project)
    {
        var result = project;

        result = ProjectVisitorModule.VisitPageObject(result,
                new ProjectVisitorModule.PageObjectVisitor<ChartObject>(x =>
                {
                    // Charts with another key come back unchanged; if no key matches, no chart
                    // gets the new structure.
                    if (x.Key != _pageObjectKey)
                    {
                        return x;
                    }

                    return x.WithStructure(_newStructure);
                }));

        return result;
    }
}
