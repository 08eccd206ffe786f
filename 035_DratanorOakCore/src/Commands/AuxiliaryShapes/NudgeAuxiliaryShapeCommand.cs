/*
 * Moves a set of auxiliary shapes by one offset: the handler passes the command's keys and delta
 * straight to a NudgeAuxiliaryShapeProcess and runs it on the command context.
 */
using System.Collections.Immutable;
using System.Numerics;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

/// <summary>
/// Keys come as a set, so each shape is named at most once; Delta is the single offset shared by
/// all of them.
/// </summary>
public sealed record NudgeAuxiliaryShapeCommand(
    ImmutableHashSet<AuxiliaryShapeKey> AuxiliaryShapeKeys, Vector2 Delta);

[VisualizeProgress]
[TrackMetric("{F139DBBB-8BD6-469C-A745-5AFBB4B131CA}")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<NudgeAuxiliaryShapeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class NudgeAuxiliaryShapeCommandHandler : ICommandHandler<NudgeAuxiliaryShapeCommand, ICommandContext>
{
    public void Execute(NudgeAuxiliaryShapeCommand command, ICommandContext commandContext)
    {
        commandContext.Run(new NudgeAuxiliaryShapeProcess(command.AuxiliaryShapeKeys, command.Delta));
    }
}
