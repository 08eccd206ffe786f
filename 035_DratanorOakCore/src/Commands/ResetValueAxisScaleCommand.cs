/*
 * Resets a value axis scale: the handler passes the command's ValueAxisKey and Dimension straight
 * to a ResetValueAxisScaleProcess and runs it, with no ChangePageObjectProcess wrapper like the
 * one the page object reset commands use.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed class ResetValueAxisScaleCommand(
    ValueAxisKey valueAxisKey,
    ResetValueAxisScaleDimension dimension
)
{
    public ResetValueAxisScaleDimension Dimension { get; } = dimension;
    public ValueAxisKey ValueAxisKey { get; } = valueAxisKey;
}

[VisualizeProgress]
[TrackMetric("50147B65-C449-4F1D-889B-45C99F6A3E6C")]
[SelectedValueAxisCanResetScale]
[AutoRegister(LifestyleType.Scoped)]
public sealed class ResetValueAxisScaleCommandHandler :
    ICommandHandler<ResetValueAxisScaleCommand, ICommandContext>
{
    public void Execute(ResetValueAxisScaleCommand command, ICommandContext ctx) =>
        ctx.Run(new ResetValueAxisScaleProcess(command.ValueAxisKey, command.Dimension));
}

/// <summary>
/// Variant that names the axis by a PlotDefinitionKey rather than a ValueAxisKey, with the same
/// dimension type.
/// </summary>
public sealed record ResetValueCategoryAxisScaleCommand(
    PlotDefinitionKey PlotDefinitionKey,
    ResetValueAxisScaleDimension Dimension
);
