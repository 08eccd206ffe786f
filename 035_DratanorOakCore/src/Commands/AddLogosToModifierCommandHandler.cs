/*
 * Builds the multi-logo form of the same process and passes the command's logo collection to it
 * unchanged. Like the single-logo handler, it is registered per scope and requires the Create
 * license capability.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ModifierProcesses;
using Dratanor.WebApi.Models;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Handles <see cref="AddLogosToModifierCommand"/> by delegating to <see cref="AddLogosToModifierProcess"/>.
/// </summary>
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddLogosToModifierCommand, ICommandContext>), false, "CommandHandlers", null)]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Create)]
[Dratanor.Analytics.TrackMetric("59dba8a9-eb14-4f93-b2cf-21dac4cd04d8")]
public sealed class AddLogosToModifierCommandHandler
    : ICommandHandler<AddLogosToModifierCommand, ICommandContext>
{
    public void Execute(AddLogosToModifierCommand command, ICommandContext ctx)
    {
        // The key and logos pass straight through, so checks on them happen in the process, not
        // here.
        IProcess<Project, Project> process
            = new AddLogosToModifierProcess(command.ModifierKey, command.Logos);

        // Running through the context keeps the project update inside that context.
        ctx.Run(process);
    }
}
