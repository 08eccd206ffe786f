/*
 * Turns one logo request into a Project-to-Project process and hands it to the command context to
 * run. It reuses the process that adds several logos by wrapping the single name and resource pair
 * in a one-element collection.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ModifierProcesses;
using Dratanor.WebApi.Models;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Handles <see cref="AddLogoToModifierCommand"/> by delegating to <see cref="AddLogosToModifierProcess"/>.
/// </summary>
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddLogoToModifierCommand, ICommandContext>), false, "CommandHandlers", null)]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Create)]
[Dratanor.Analytics.TrackMetric("585d34dc-6d7f-4a1a-8d23-80f9a56a8763")]
public sealed class AddLogoToModifierCommandHandler
    : ICommandHandler<AddLogoToModifierCommand, ICommandContext>
{
    public void Execute(AddLogoToModifierCommand command, ICommandContext ctx)
    {
        // The collection expression builds a one-item list of (name, resource) tuples, so both
        // handlers go through the same process.
        IProcess<Project, Project> process
            = new AddLogosToModifierProcess(command.ModifierKey, [(command.Name, command.ResourceItem)]);

        // The handler returns nothing itself; any change to the project comes from the context
        // running the process.
        ctx.Run(process);
    }
}
