namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Core.Processes.PlotDefinitionProcesses;

/// <summary>
///     Sets the font color for the given target.
/// </summary>
/// <param name="color"> The color to set. </param>
/// <param name="plotDefinitionKey"> The plot definition key. </param>
/// <param name="target"> The target. </param>
public sealed class SetAuxiliaryShapeFontColorCommand(
    IColorPointer color,
    PlotDefinitionKey plotDefinitionKey,
    IStaticCustomizationTarget target)
{
    /// <summary>
    /// Handed to SetLabelFontColorProcess together with Target, inside ChangePlotDefinitionProcess.
    /// </summary>
    public IColorPointer Color { get; } = color;

    /// <summary>
    /// The constructor order is color, key, target, unlike the border and fill commands.
    /// </summary>
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;

    /// <summary>
    /// Target is resolved by the label font process, not by the handler.
    /// </summary>
    public IStaticCustomizationTarget Target { get; } = target;
}

/// <summary>
///     Handles the <see cref="SetAuxiliaryShapeFontColorCommand" />.
/// </summary>
[VisualizeProgress]
[TrackMetric("bcae79ba-439b-43e9-846c-8506cacc2504")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeFontColorCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetAuxiliaryShapeFontColorCommandHandler
    : ICommandHandler<SetAuxiliaryShapeFontColorCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(SetAuxiliaryShapeFontColorCommand command, ICommandContext ctx) =>
        ctx.Run(
            new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new SetLabelFontColorProcess(command.Color, command.Target)));
}
