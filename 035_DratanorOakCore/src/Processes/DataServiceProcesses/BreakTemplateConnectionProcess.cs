/*
 * Removes the template link from every page and every templatable page object whose connection
 * points at one of the given template ids, and returns the rewritten project. Pages are visited
 * first, then page objects. Items with no connection, or one to a different template id, come back
 * unchanged.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class BreakTemplateConnectionProcess : IProcess<Project, Project>
{
    private readonly ImmutableArray<string> _templateIds;

    public BreakTemplateConnectionProcess(ImmutableArray<string> templateIds)
    {
        _templateIds = templateIds;
    }

    public Project Resolve(Project project)
    {
        // An empty id list can match nothing, so the project is returned as is without walking it.
        if (_templateIds.IsEmpty)
        {
            return project;
        }

        // Visit all pages
        project = project.VisitPage(page =>
        {
            if (page.Settings.TemplateConnection is TemplateConnection connection && _templateIds.Contains(connection.TemplateId))
            {
                return page.WithSettings(page.Settings.WithTemplateConnection(null));
            }

            return page;
        });

        // Visit all page items
        project = project.VisitPageObject<ITemplatablePageObject>(pageObject =>
        {
            if (pageObject.TemplateConnection is TemplateConnection connection && _templateIds.Contains(connection.TemplateId))
            {
                return pageObject.WithTemplateConnection(null);
            }

            return pageObject;
        });

        return project;
    }
}
