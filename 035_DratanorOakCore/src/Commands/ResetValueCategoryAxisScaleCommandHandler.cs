/*
 * Resets the value-axis scale of a category axis. It runs one process inside the command context,
 * keyed by the command's plot definition and dimension. The attributes mark the command for
 * progress display, metric tracking and a can-reset check.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Handles the reset of the value axis scale for a selected category axis.
/// </summary>
[VisualizeProgress]
[TrackMetric("{B1712192-88BF-4FA3-BBFA-F4DA343064D0}")]
[SelectedCategoryAxisCanReset]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ResetValueCategoryAxisScaleCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class ResetValueCategoryAxisScaleCommandHandler : ICommandHandler<ResetValueCategoryAxisScaleCommand, ICommandContext>
{
    public void Execute(ResetValueCategoryAxisScaleCommand command, ICommandContext commandContext) =>
        commandContext.Run(new ResetValueCategoryAxisProcess(command.PlotDefinitionKey, command.Dimension));
}
