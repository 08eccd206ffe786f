namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
///     Sets the border color for the given target in the plot definition.
/// </summary>
/// <param name="color"> The color to set the property for. </param>
/// <param name="target"> The target to set the border color for. </param>
/// <param name="plotDefinitionKey"> The key of the plot definition. </param>
public sealed class SetAuxiliaryShapeBorderColorCommand(
    IColorPointer color,
    IStaticCustomizationTarget target,
    PlotDefinitionKey plotDefinitionKey)
{
    /// <summary>
    /// Passed unchanged to SetSeriesBorderColorProcess, which runs inside
    /// ChangePlotDefinitionProcess for PlotDefinitionKey.
    /// </summary>
    public IColorPointer Color { get; } = color;

    /// <summary>
    /// The process decides which shapes this selects. The constructor takes color, target, key,
    /// unlike the font commands.
    /// </summary>
    public IStaticCustomizationTarget Target { get; } = target;

    /// <summary>
    /// Selects the plot definition that ChangePlotDefinitionProcess edits.
    /// </summary>
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
}

/// <summary>
///     Handles the <see cref="SetAuxiliaryShapeBorderColorCommand" />.
/// </summary>
[VisualizeProgress]
[TrackMetric("ead398fd-84ac-47f4-bc4f-5717669f73d7")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeBorderColorCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetAuxiliaryShapeBorderColorCommandHandler
    : ICommandHandler<SetAuxiliaryShapeBorderColorCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(SetAuxiliaryShapeBorderColorCommand command, ICommandContext ctx) =>
        ctx.Run(
            new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new SetSeriesBorderColorProcess(command.Color, command.Target)));
}
