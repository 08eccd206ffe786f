/*
 * Defines a command that carries one plot definition key, and a scoped handler registered in the
 * CommandHandlers group. The handler wraps that key in a legend-deletion process and runs it on
 * the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

[TrackMetric("677E2B44-92EA-4071-94A6-B9B45560A67F")]
[HasValidLicense]
[VisualizeProgress]
[AutoRegister(
	LifestyleType.Scoped,
	serviceType: typeof(ICommandHandlerBase<DeleteChartLegendsCommand, ICommandContext>),
	registrationGroup: "CommandHandlers")]
public sealed class DeleteChartLegendsCommandHandler : ICommandHandler<DeleteChartLegendsCommand, ICommandContext>
{
	public void Execute(DeleteChartLegendsCommand command, ICommandContext ctx) =>
		ctx.Run(new DeleteChartLegendsProcess(command.PlotKey));
}

/// <summary>
/// The primary-constructor argument is stored once in a get-only property.
/// </summary>
public sealed class DeleteChartLegendsCommand(PlotDefinitionKey plotKey)
{
	public PlotDefinitionKey PlotKey { get; } = plotKey;
}
