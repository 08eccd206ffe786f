/*
 * Turns a request to replace an auxiliary shape into a ChangeAuxiliaryShapeProcess and runs it on
 * the command context. The handler is registered as a scoped command handler and adds no logic of
 * its own.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed record ChangeAuxiliaryShapeCommand(IAuxiliaryShape NewAuxiliaryShape);

[VisualizeProgress]
[TrackMetric("23ed0fdd-444b-4b2d-9ab7-ec904ec7ef4d")]
[AutoRegister( LifestyleType.Scoped, 
	typeof(ICommandHandlerBase<ChangeAuxiliaryShapeCommand, ICommandContext>),
	false, "CommandHandlers")]
public sealed class ChangeAuxiliaryShapeCommandHandler : ICommandHandler<ChangeAuxiliaryShapeCommand, ICommandContext>
{
	public void Execute(ChangeAuxiliaryShapeCommand command, ICommandContext ctx)
	{
		ctx.Run(new ChangeAuxiliaryShapeProcess(command.NewAuxiliaryShape));
	}
}
