using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.Agenda;

/// <summary>
/// Because each AgendaPageObject will include positioning information we want all AgendaPageObjects to share the same positioning information
/// </summary>
public sealed class LinkAgendaPageObjectPositionProcess : IProcess<Project, Project>
{
    private readonly bool _link;
    private readonly PageObjectKey _pageObjectKey;

    public LinkAgendaPageObjectPositionProcess(PageObjectKey pageObjectKey, bool link)
    {
        _pageObjectKey = pageObjectKey;
        _link = link;
    }

    /// <summary>
    /// Only the agenda object with the matching key has its positioning flag turned on or off.
    /// </summary>
    private IAgendaPageObject VisitAgendaPageObject(IAgendaPageObject pageObject)
    {
        if (pageObject.Key != _pageObjectKey)
        {
            return pageObject;
        }

        return pageObject.WithIncludePositioning(_link);
    }

    /// <summary>
    /// The flag only takes effect when the harmonize process runs.
    /// </summary>
    public Project Resolve(Project project)
    {
        // The one AgendaPageObject with the matching key will be altered so that the position is either linked or unlinked.
        project = ProjectVisitorModule.VisitPageObject<IAgendaPageObject>(project, VisitAgendaPageObject);

        return project;
    }
}
