namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
///     Handles the <see cref="SendAuxiliaryShapeToFrontCommand" />.
/// </summary>
[VisualizeProgress]
[TrackMetric("6cbb97ea-3e41-4b2c-9fe8-2d54345a0391")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SendAuxiliaryShapeToFrontCommand, ICommandContext>), false, "CommandHandlers", null)]
public class SendAuxiliaryShapeToFrontCommandHandler : ICommandHandler<SendAuxiliaryShapeToFrontCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(SendAuxiliaryShapeToFrontCommand command, ICommandContext commandContext) =>
        commandContext.Run(
            new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new SendAuxiliaryShapeToFrontProcess(command.Target)));
}
