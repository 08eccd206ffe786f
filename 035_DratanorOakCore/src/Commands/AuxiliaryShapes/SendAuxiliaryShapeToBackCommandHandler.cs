/*
 * Wraps a send-to-back process built from the command's target in a change of the plot definition
 * the key selects, then runs it through the command context. The attributes add progress display,
 * metric tracking and scoped registration as the handler for this command.
 */
namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[Behavior.VisualizeProgress]
[Analytics.TrackMetric("08781fb7-7e03-4334-9953-bbf39093301c")]
[AutoRegister(LifestyleType.Scoped, typeof(Behavior.ICommandHandlerBase<SendAuxiliaryShapeToBackCommand, Behavior.ICommandContext>), false, "CommandHandlers", null)]
public class SendAuxiliaryShapeToBackCommandHandler : Behavior.ICommandHandler<SendAuxiliaryShapeToBackCommand, Behavior.ICommandContext>
{
    public void Execute(SendAuxiliaryShapeToBackCommand command, Behavior.ICommandContext commandContext) =>
        commandContext.Run(
            new Processes.ProjectProcesses.ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new Behavior.Processes.AuxiliaryShapes.SendAuxiliaryShapeToBackProcess(command.Target)));
}
