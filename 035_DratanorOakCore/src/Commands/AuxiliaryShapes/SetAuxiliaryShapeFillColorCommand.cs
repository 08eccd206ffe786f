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
///     Sets the fill color for the given target.
/// </summary>
/// <param name="color"> The color to set. </param>
/// <param name="target"> The target. </param>
/// <param name="plotDefinitionKey"> The plot definition key. </param>
public sealed class SetAuxiliaryShapeFillColorCommand(
    IColorPointer color,
    IStaticCustomizationTarget target,
    PlotDefinitionKey plotDefinitionKey)
{
    /// <summary>
    /// Handed to SetStaticFillColorProcess together with Target, inside
    /// ChangePlotDefinitionProcess.
    /// </summary>
    public IColorPointer Color { get; } = color;

    /// <summary>
    /// Target is resolved by the fill process, not by this command or its handler.
    /// </summary>
    public IStaticCustomizationTarget Target { get; } = target;

    /// <summary>
    /// The constructor order is color, target, key, which differs from the font color command.
    /// </summary>
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
}

/// <summary>
///     Handles the <see cref="SetAuxiliaryShapeFillColorCommand" />.
/// </summary>
[VisualizeProgress]
[TrackMetric("69f2f7fd-a581-47e0-ab32-b316ed6fa973")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeFillColorCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetAuxiliaryShapeFillColorCommandHandler
    : ICommandHandler<SetAuxiliaryShapeFillColorCommand, ICommandContext>
{
    /// <inheritdoc />
    public void Execute(SetAuxiliaryShapeFillColorCommand command, ICommandContext ctx) =>
        ctx.Run(
            new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new SetStaticFillColorProcess(command.Color, command.Target)));
}
