/*
 * Carries a rotation, a plot definition key and a customization target. The handler runs a
 * SetLabelRotationProcess for the rotation and target, nested in a ChangePlotDefinitionProcess for
 * the key.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.WebApi.Models;
using Oa = Dratanor.Analytics;
using ProjectProcesses = Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetLabelRotationCommand
{
    /// <summary>
    /// Only the target is null-checked. The rotation is stored as given, with no range check or
    /// normalization, so 370 or −15 passes through unchanged.
    /// </summary>
    public SetLabelRotationCommand(double rotation, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
    {
        Rotation = rotation;
        PlotDefinitionKey = plotDefinitionKey;
        Target = target ?? throw new ArgumentNullException(nameof(target));
    }

    public PlotDefinitionKey PlotDefinitionKey { get; }
    public double Rotation { get; }
    public IStaticCustomizationTarget Target { get; }
}

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelRotationCommand, ICommandContext>))]
[Oa::TrackMetric("7168f9f9-89ce-416e-9699-4e850533755d")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
public sealed class SetLabelRotationCommandHandler : ICommandHandler<SetLabelRotationCommand, ICommandContext>
{
    /// <summary>
    /// The key goes only to the outer process, and the rotation and target only to the inner one.
    /// </summary>
    public void Execute(SetLabelRotationCommand command, ICommandContext ctx) =>
        ctx.Run(new ProjectProcesses.ChangePlotDefinitionProcess(
                    command.PlotDefinitionKey,
                    new SetLabelRotationProcess(command.Rotation, command.Target)));
}
