using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Resets the X-axis of a chart to its default state.
/// </summary>
/// <param name="PlotDefinitionKey">The key of the plot definition of the chart axis to reset.</param>
public sealed record ResetCategoryAxisCommand(PlotDefinitionKey PlotDefinitionKey);

/// <summary>
/// Handles the <see cref="ResetCategoryAxisCommand" />.
/// </summary>
[VisualizeProgress]
[TrackMetric("{33DF4C4D-888D-4F5A-9819-435C07768D2F}")]
[SelectedCategoryAxisCanReset]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ResetCategoryAxisCommand, ICommandContext>))]
public sealed class ResetCategoryAxisCommandHandler : ICommandHandler<ResetCategoryAxisCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(ResetCategoryAxisCommand command, ICommandContext commandContext)
    {
        // Only the plot definition key is needed; the process decides what the default state is.
        ResetCategoryAxisProcess process = new(command.PlotDefinitionKey);

        // Whether a reset is allowed is decided by the attribute on the handler, not here.
        commandContext.Run(process);
    }
}
