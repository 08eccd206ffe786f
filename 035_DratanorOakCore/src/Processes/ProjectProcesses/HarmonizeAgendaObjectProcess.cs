using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Makes every agenda object of the project like the source agenda object, in the way the harmonize process says
/// (its bounds, its modifiers); without the source agenda object the project stays as it is.
/// </summary>
public sealed class HarmonizeAgendaObjectProcess(PageObjectKey sourceKey, IHarmonizeProcess<IAgendaPageObject> process) : IProcess<Project, Project>
{
    public Project Resolve(Project project)
    {
        var source = project.Document.Pages
            .SelectMany(page => page.Objects)
            .OfType<IAgendaPageObject>()
            .FirstOrDefault(x => x.Key == sourceKey);

        if (source is null)
        {
            return project;
        }

        return project.VisitPageObject<IAgendaPageObject>(agendaObject => process.Resolve(agendaObject, source));
    }
}
