/*
 * Carries a label placement, a customization target and a plot definition key. The handler runs a
 * SetLabelPlacementProcess for that placement and target, nested in a ChangePlotDefinitionProcess
 * for the key. The command cannot change once built, and the handler keeps no state.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.WebApi.Models;
using Oa = Dratanor.Analytics;
using ProjectProcesses = Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;
public sealed class SetLabelPlacementCommand
{
    /// <summary>
    /// Placement and target must be non-null or ArgumentNullException is thrown; the key is
    /// assigned without any check.
    /// </summary>
    public SetLabelPlacementCommand(ILabelPlacement labelPlacement, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
    {
        LabelPlacement = labelPlacement ?? throw new ArgumentNullException(nameof(labelPlacement));
        Target = target ?? throw new ArgumentNullException(nameof(target));
        PlotDefinitionKey = plotDefinitionKey;
    }

    public ILabelPlacement LabelPlacement { get; }
    public PlotDefinitionKey PlotDefinitionKey { get; }
    public IStaticCustomizationTarget Target { get; }
}

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelPlacementCommand, ICommandContext>))]
[Oa::TrackMetric("3aa410d4-1635-4f53-be4d-997fce619e6f")]
[VisualizeProgress]
[RequiredLicenseCapability(LicenseCapability.Edit)]
public sealed class SetLabelPlacementCommandHandler : ICommandHandler<SetLabelPlacementCommand, ICommandContext>
{
    /// <summary>
    /// The key goes only to the outer process and the placement and target only to the inner one,
    /// so the handler itself never inspects any of them.
    /// </summary>
    public void Execute(SetLabelPlacementCommand command, ICommandContext ctx) =>
        ctx.Run(new ProjectProcesses.ChangePlotDefinitionProcess(
                    command.PlotDefinitionKey,
                    new SetLabelPlacementProcess(command.LabelPlacement, command.Target)));
}
