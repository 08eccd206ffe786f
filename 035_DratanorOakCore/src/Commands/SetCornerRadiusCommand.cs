/*
 * Sets the corner radius for a customization target in a plot definition. The handler runs a
 * SetCornerRadiusProcess, built from the command's Thickness and target, inside a
 * ChangePlotDefinitionProcess for the given key.
 */
using Dratanor.Analytics;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// CornerRadius is a Thickness, so each corner can carry its own value. Target says which element
/// of the plot gets it.
/// </summary>
public sealed record SetCornerRadiusCommand(Thickness CornerRadius, PlotDefinitionKey PlotDefinitionKey, IStaticCustomizationTarget Target);

/// <summary>
/// Unlike the other handlers here, this one has no VisualizeProgress attribute.
/// </summary>
[TrackMetric("a41c505e-a108-47ef-9e64-e4ce3392f925")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetCornerRadiusCommand, ICommandContext>), false, "CommandHandlers")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
public sealed class SetCornerRadiusCommandHandler : ICommandHandler<SetCornerRadiusCommand, ICommandContext>
{
    public void Execute(SetCornerRadiusCommand command, ICommandContext ctx)
    {
        ctx.Run(
            new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new SetCornerRadiusProcess(command.CornerRadius, command.Target))
            );
    }
}
