/*
 * Removes from a project every legend object whose modifier key equals the key given at
 * construction. Legends with any other modifier key are returned unchanged by the visitor.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class RemoveLegacyLinkedObjectsForModifierProcess : IProcess<Project, Project>
{
    private readonly ModifierKey _linkedModifierKey;

    public RemoveLegacyLinkedObjectsForModifierProcess(ModifierKey linkedModifierKey)
    {
        _linkedModifierKey = linkedModifierKey;
    }

    public Project Resolve(Project project)
    {
        project = project.VisitPageObject<LegendObject>(legendObject =>
        {
            // A matching legend returns null below, which is how the visit drops it.
            if (legendObject.ModifierKey != _linkedModifierKey)
            {
                return legendObject;
            }

            return null;
        });

        return project;
    }
}
