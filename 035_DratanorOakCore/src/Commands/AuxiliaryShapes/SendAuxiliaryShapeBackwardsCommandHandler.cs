/*
 * Wraps a send-backwards process built from the command's target in a change of the plot
 * definition the key selects, then runs it through the command context. The attributes add
 * progress display, metric tracking and scoped registration as the handler for this command.
 */
namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[Behavior.VisualizeProgress]
[Analytics.TrackMetric("48010350-f255-43f3-b92b-be07675ae54a")]
[AutoRegister(LifestyleType.Scoped, typeof(Behavior.ICommandHandlerBase<SendAuxiliaryShapeBackwardsCommand, Behavior.ICommandContext>), false, "CommandHandlers", null)]
public class SendAuxiliaryShapeBackwardsCommandHandler : Behavior.ICommandHandler<SendAuxiliaryShapeBackwardsCommand, Behavior.ICommandContext>
{
    public void Execute(SendAuxiliaryShapeBackwardsCommand command, Behavior.ICommandContext commandContext) =>
        commandContext.Run(
            new Processes.ProjectProcesses.ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new Behavior.Processes.AuxiliaryShapes.SendAuxiliaryShapeBackwardsProcess(command.Target)));
}
