/*
 * Flips a named runtime configuration switch and records the change for tracking. The handler sets
 * the switch on the injected IRuntimeConfigurationSource, then tracks the key and the value.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Configuration;
namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Sets a runtime configuration switch to the given value.
/// </summary>
public sealed record SetRuntimeSettingCommand(string Key, bool Value);

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetRuntimeSettingCommand, ICommandContext>), false, "CommandHandlers", null)]
[EnabledWhenDocumentIsNotEditable]
[VisualizeProgress]
[TrackMetric("8df70ca2-4138-40d6-8109-67ba736512fc")]
public sealed class SetRuntimeSettingCommandHandler(IRuntimeConfigurationSource runtimeConfigurationSource) : ICommandHandler<SetRuntimeSettingCommand, ICommandContext>
{
	public void Execute(SetRuntimeSettingCommand command, ICommandContext ctx)
	{
		runtimeConfigurationSource.SetSwitch(command.Key, command.Value);
		ctx.TrackData("ConfigurationKey", command.Key);
		// True is tracked as "On" and false as "Off", never as the raw bool.
		ctx.TrackData("ConfigurationValue", command.Value ? "On" : "Off");
	}
}
