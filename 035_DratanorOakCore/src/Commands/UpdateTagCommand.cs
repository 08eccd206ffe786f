/*
 * Replaces the tag on one page object. Execute builds an UpdateTagProcess from the new tag, wraps
 * it in a ChangePageObjectProcess keyed by the page object, and runs the wrapper on the context.
 */
using Dratanor.Logging;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TagProcesses;

namespace Dratanor.Oak.Core.Commands;

public sealed record UpdateTagCommand( PageObjectKey   PageObjectKey
                                     , Tag             Tag
                                     );

[RequiredLicenseCapability( Dratanor.WebApi.Models.LicenseCapability.EditData )]
[TrackMetric("{2B81E30B-AC4A-4A70-B3AC-8973D2AE30B8}")]
[AutoRegister( LifestyleType.Scoped, typeof( ICommandHandlerBase<UpdateTagCommand, ICommandContext> ), false, "CommandHandlers" )]
public sealed class UpdateTagCommandHandler : ICommandHandler<UpdateTagCommand, ICommandContext>
{
    public void Execute( UpdateTagCommand command, ICommandContext ctx )
    {
        var process = new UpdateTagProcess(command.Tag);
        // Uses the generic form with IModifiablePageObject as the type argument, whereas the
        // template-connection handler uses the non-generic form.
        var projectProcess = new ChangePageObjectProcess<IModifiablePageObject>(command.PageObjectKey, process);
        ctx.Run(projectProcess);
    }
}
