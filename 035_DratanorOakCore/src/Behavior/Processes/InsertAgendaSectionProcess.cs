/*
 * Adds an agenda master resource to the project and then sets it as the agenda master section of
 * the page with the given key.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources.ResourceItems;
namespace Dratanor.Oak.Core.Behavior.Processes;
public sealed class InsertAgendaSectionProcess : IProcess<Project, Project>
{
    private readonly AgendaMasterResource _agendaMaster;
    private readonly PageKey _pageKey;

    public InsertAgendaSectionProcess(PageKey pageKey, AgendaMasterResource agendaMaster)
    {
        _pageKey = pageKey;
        _agendaMaster = agendaMaster;
    }

    public Project Resolve(Project project)
    {
        // The resource is added before any page refers to its key; Pipe feeds the updated
        // resources into WithResources, and the resource is still added when no page has the key.
        project = project.Resources.AddResource(_agendaMaster).Pipe(project.WithResources);

        return project.VisitPage(page => page.Key == _pageKey ? page.WithAgendaMasterSection(_agendaMaster.Key) : page);
    }
}
