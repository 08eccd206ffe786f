/*
 * Replaces the logo in a modifier. It passes the command's modifier key, name and resource item to
 * one replace process, which is then run in the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.ModifierProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[TrackMetric("3e0fb800-73f9-4a3c-9076-76c7d1be6837")]
public sealed class ChangeLogoInModifierCommandHandler : ICommandHandler<ChangeLogoInModifierCommand, ICommandContext>
{
	public void Execute(ChangeLogoInModifierCommand command, ICommandContext ctx)
	{
		var process = new ReplaceLogoInModifierProcess(
			modifierKey: command.ModifierKey,
			name: command.Name,
			resourceItem: command.ResourceItem
		);
		ctx.Run(process);
	}
}
