/*
 * Turns a request to change a page object's template connection into a project-level process and
 * runs it through the command context. Execute first builds an
 * UpdatePageObjectTemplateConnectionProcess from the new connection. It then wraps that process in
 * a ChangePageObjectProcess together with the page object key and hands the result to Run. The
 * handler keeps no state between calls.
 */
using Dratanor.Logging;
using Dratanor.Analytics;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;


namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Carries the key of the page object to change and the new template connection for it.
/// </summary>
public sealed record UpdatePageObjectTemplateConnectionCommand( PageObjectKey          PageObjectKey
                                                              , TemplateConnection     TemplateConnection
                                                              );

[TrackMetric("{8B82AF94-9B63-48A0-9447-987509614DAF}")]
[RequiredLicenseCapability( Dratanor.WebApi.Models.LicenseCapability.Edit )]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<UpdatePageObjectTemplateConnectionCommand, ICommandContext> ), false, "CommandHandlers" )]
public sealed class UpdatePageObjectTemplateConnectionCommandHandler : ICommandHandler<UpdatePageObjectTemplateConnectionCommand, ICommandContext>
{
    public void Execute( UpdatePageObjectTemplateConnectionCommand command, ICommandContext commandContext )
    {
        IProcess<Project, Project> projectProcess = new ChangePageObjectProcess(command.PageObjectKey, new UpdatePageObjectTemplateConnectionProcess(command.TemplateConnection));

        commandContext.Run(projectProcess);
    }

}
