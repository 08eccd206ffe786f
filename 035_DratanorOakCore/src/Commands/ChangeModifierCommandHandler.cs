/*
 * Replaces a page object's modifier by running a change process that receives the new modifier
 * together with localization info. The culture comes from the runtime configuration's default
 * culture, read on each call, and not from the command.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Data.Localization;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("ec1d27e4-f824-41e1-86e8-1d3ec94ea266")]
public sealed class ChangeModifierCommandHandler : ICommandHandler<ChangeModifierCommand, ICommandContext>
{
	private readonly IRuntimeConfiguration _runtimeConfiguration;

	public ChangeModifierCommandHandler(IRuntimeConfiguration runtimeConfiguration)
	{
		_runtimeConfiguration = runtimeConfiguration;
	}

	public void Execute(ChangeModifierCommand command, ICommandContext ctx)
	{
		var newModifier = command.NewModifier;
		var pageObjectKey = command.PageObjectKey;
		var culture = _runtimeConfiguration.DefaultCulture;
		var processes = new ChangeModifierProcess(pageObjectKey, newModifier, LocalizationInfo.FromCulture(culture));

		ctx.Run(processes);
	}
}
