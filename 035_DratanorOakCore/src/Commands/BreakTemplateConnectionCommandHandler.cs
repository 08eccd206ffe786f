/*
 * Breaks the template connections for the command's template ids by running a
 * BreakTemplateConnectionProcess through the command context. It then calls Check on the injected
 * ITemplateSyncronizer.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Templates;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<BreakTemplateConnectionCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class BreakTemplateConnectionCommandHandler : ICommandHandler<BreakTemplateConnectionCommand, ICommandContext>
{
    private readonly ITemplateSyncronizer _templateSyncronizer;

    public BreakTemplateConnectionCommandHandler(ITemplateSyncronizer templateSyncronizer)
    {
        _templateSyncronizer = templateSyncronizer;
    }

    public void Execute(BreakTemplateConnectionCommand command, ICommandContext commandContext)
    {
        // The template ids are passed through unchanged, and the process receives the whole
        // collection in one run.
        BreakTemplateConnectionProcess breakTemplateConnectionProcess = new BreakTemplateConnectionProcess(command.TemplateIds);

        commandContext.Run(breakTemplateConnectionProcess);

        // Check is called only after the process has run, so it sees the state with the
        // connections already broken.
        _templateSyncronizer.Check();
    }
}
