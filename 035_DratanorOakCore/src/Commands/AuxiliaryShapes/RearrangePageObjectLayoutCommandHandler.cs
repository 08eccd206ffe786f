/*
 * Handles the rearrange command by building a reorder process from the command's position and
 * indices, and wrapping it in a change of the plot definition the key selects. It then runs that
 * through the command context, with progress display and metric tracking.
 */
namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[Behavior.VisualizeProgress]
[Analytics.TrackMetric("a527e1a3-6368-49f5-996e-8f25c13e03d3")]
[AutoRegister(LifestyleType.Scoped, typeof(Behavior.ICommandHandlerBase<RearrangePageObjectLayoutCommand, Behavior.ICommandContext>), false, "CommandHandlers", null)]
public class RearrangePageObjectLayoutCommandHandler : Behavior.ICommandHandler<RearrangePageObjectLayoutCommand, Behavior.ICommandContext>
{
    /// <summary>
    /// No validation happens here: the position and indices pass through unchanged, so the inner
    /// process handles out-of-range or duplicate values.
    /// </summary>
    public void Execute(RearrangePageObjectLayoutCommand command, Behavior.ICommandContext commandContext) =>
        commandContext.Run(
            new Processes.ProjectProcesses.ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new Behavior.Processes.AuxiliaryShapes.RearrangePlotDefinitionAuxiliaryShapesProcess(
                    command.AfterIndex, command.Indices)));
}
