namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

/// <summary>
///     Sets the border thickness of auxiliary shape of the plot definition to the given target.
/// </summary>
/// <param name="thickness"> The thickness to set. </param>
/// <param name="target"> The target to set the thickness for. </param>
/// <param name="plotDefinitionKey"> The plot definition key. </param>
public sealed class SetAuxiliaryShapeBorderThicknessCommand(
    double thickness,
    IStaticCustomizationTarget target,
    PlotDefinitionKey plotDefinitionKey)
{
    /// <summary>
    /// No range check here. Zero, negative or NaN values reach SetSeriesBorderThicknessProcess as
    /// given.
    /// </summary>
    public double Thickness { get; } = thickness;

    /// <summary>
    /// Passed with Thickness to the process, which resolves which shapes it covers.
    /// </summary>
    public IStaticCustomizationTarget Target { get; } = target;

    /// <summary>
    /// Names the plot definition edited; constructor order is thickness, target, key.
    /// </summary>
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
}

/// <summary>
///     Handles the <see cref="SetAuxiliaryShapeBorderThicknessCommand" />.
/// </summary>
[VisualizeProgress]
[TrackMetric("cfb795c4-eea4-4bd4-b251-4a8aea4ce10f")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeBorderThicknessCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetAuxiliaryShapeBorderThicknessCommandHandler
    : ICommandHandler<SetAuxiliaryShapeBorderThicknessCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(SetAuxiliaryShapeBorderThicknessCommand command, ICommandContext ctx) =>
        ctx.Run(
            new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new SetSeriesBorderThicknessProcess(command.Thickness, command.Target)));
}
