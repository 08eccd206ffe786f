/*
 * Removes from a project each legend object linked to the page object key given at construction.
 * It returns null for those legends and returns every other legend unchanged.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class RemoveLegacyLinkedObjectsProcess : IProcess<Project, Project>
{
    private readonly PageObjectKey _linkedPageObjectKey;
    public RemoveLegacyLinkedObjectsProcess(PageObjectKey linkedPageObjectKey)
    {
        _linkedPageObjectKey = linkedPageObjectKey;
    }

    public Project Resolve(Project project)
    {
        project = project.VisitPageObject<LegendObject>(legendObject =>
        {
            // RemovePageObjectProcess runs this with the key of the object it has just removed.
            if (legendObject.LinkedPageObjectKey != _linkedPageObjectKey)
            {
                return legendObject;
            }

            return null;
        });

        return project;
    }
}
