/*
 * Handles ChangeAuxiliaryCommand by running a ChangeAuxiliaryProcess, built from the command's new
 * auxiliary, through the command context. The handler keeps no state and adds no logic of its own.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Commands;

[TrackMetric("9006091f-b86c-4258-82c7-de57f526ce35")]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ChangeAuxiliaryCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class ChangeAuxiliaryCommandHandler : ICommandHandler<ChangeAuxiliaryCommand, ICommandContext>
{
    public void Execute(ChangeAuxiliaryCommand command, ICommandContext ctx)
    {
        ctx.Run(new ChangeAuxiliaryProcess(command.NewAuxiliary));
    }
}
