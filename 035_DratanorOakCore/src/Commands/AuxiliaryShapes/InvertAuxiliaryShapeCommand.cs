/*
 * Turns an InvertAuxiliaryShapeCommand into an InvertAuxiliaryShapeProcess for the given shape key
 * and runs it on the command context; the handler does no checks of its own.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed record InvertAuxiliaryShapeCommand(AuxiliaryShapeKey Key);

/// <summary>
/// Unlike the duplicate handlers, this one requires no license capability.
/// </summary>
[VisualizeProgress]
[TrackMetric("8a6645fe-557d-47cf-89ca-cf5bab1dd8fc")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InvertAuxiliaryShapeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class InvertAuxiliaryShapeCommandHandler : ICommandHandler<InvertAuxiliaryShapeCommand, ICommandContext>
{
    public void Execute(InvertAuxiliaryShapeCommand command, ICommandContext ctx)
    {
        var process = new InvertAuxiliaryShapeProcess(command.Key);
        ctx.Run(process);
    }
}
