using Dratanor.Foundation;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Process för att ändra en agenda-masterresurs i ett projekt.
/// </summary>
public sealed class ChangeAgendaMasterProcess : IProcess<Project, Project>
{
    /// <summary>
    /// Skapar en ny instans av ChangeAgendaMasterProcess med angiven nyckel och inre process.
    /// </summary>
    /// <param name="pageObjectKey">Nyckeln för sidobjektet vars agendamaster ska ändras.</param>
    /// <param name="process">Den inre processen för att ändra agendamasterresursen.</param>
    public ChangeAgendaMasterProcess(PageObjectKey pageObjectKey, IProcess<AgendaMasterResource, AgendaMasterResource> process)
    {
        // No null check is made here, so a null process only fails once a matching agenda object
        // is found and Resolve is called on it.
        _pageObjectKey = pageObjectKey;
        _innerProcess = process;
    }

    /// <summary>Hämtar den inre processen för att ändra agendamasterresursen.</summary>
    public IProcess<AgendaMasterResource, AgendaMasterResource> InnerProcess
    {
        get { return _innerProcess; }
    }
    
    /// Nyckeln för sidobjektet vars agendamaster ska ändras.
    private readonly PageObjectKey _pageObjectKey;
    
    /// <summary>Hämtar nyckeln för sidobjektet vars agendamaster ska ändras.</summary>
    public PageObjectKey PageObjectKey
    {
        get { return _pageObjectKey; }
    }
    
    /// Den inre processen för att ändra agendamasterresursen.
    private readonly IProcess<AgendaMasterResource, AgendaMasterResource> _innerProcess;
    
    /// <summary>Bearbetar projektet genom att ändra agendamasterresursen.</summary>
    /// <param name="project">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med ändrad agendamasterresurs.</returns>
    private Project ProcessMaster(Project project, ResourceItemKey masterKey)
    {
        // The project is left unchanged if the key is missing or if its resource is not an agenda
        // master.
        if(project.Resources.FindItem(masterKey) is { HasValue: true } maybeMaster && 
            maybeMaster.Value is AgendaMasterResource agendaMaster)
        {
            agendaMaster = _innerProcess.Resolve(agendaMaster);

            // The changed master is added under its own key, which is expected to replace the old
            // entry with the same key.
            return project.Resources
                .AddResource(agendaMaster)
                .Pipe(project.WithResources);
        }
        
        return project;
    }

    /// <summary>Bearbetar projektet genom att hitta agendamasterresursen.</summary>
    /// <param name="project">Projektet som ska bearbetas.</param>
    /// <returns>Det uppdaterade projektet med ändrad agendamasterresurs.</returns>
    public Project Resolve(Project project)
    {
        // Pages with no master section of their own inherit the last one set on an earlier page,
        // falling back to the initial key.
        var masterKey = AgendaStructurResultGenerator.InitialAgendaMasterResourceKey;
        
        foreach(var page in project.Document.Pages)
        {
            if(page.AgendaMasterSection.HasValue)
            {
                // This must run before the objects on this page are checked so that they see the
                // master section set on their own page.
                masterKey = page.AgendaMasterSection.Value;
            }
            
            // Only the first matching object counts, and pages after it are not scanned.
            foreach(var obj in page.Objects.OfType<IAgendaPageObject>())
            {
                if(obj.Key == _pageObjectKey)
                {
                    // hittat objektet, så vi kan avsluta processen.
                    return ProcessMaster(project, masterKey);
                }
            }
        }
        
        // om vi inte hittar objektet, så returnerar vi det ursprungliga projektet.
        return project;
    }
}
