/*
 * Bundles a line thickness, a customization target and a plot definition key into a command whose
 * handler applies the thickness as a single plot definition change.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetLineThicknessCommand
{
    public SetLineThicknessCommand(double thickness, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
    {
        Thickness = thickness;
        // A null target throws ArgumentNullException; the thickness and the key are not checked
        // here, so any double, including zero or a negative value, is passed on unchanged.
        Target = target ?? throw new ArgumentNullException(nameof(target));
        PlotDefinitionKey = plotDefinitionKey;
    }

    public double Thickness { get; }
    public IStaticCustomizationTarget Target { get; }
    public PlotDefinitionKey PlotDefinitionKey { get; }
}

[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[TrackMetric("8daa1d29-ed72-4327-a8f1-97cf4de67165")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLineThicknessCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetLineThicknessCommandHandler : ICommandHandler<SetLineThicknessCommand, ICommandContext>
{
    public void Execute(SetLineThicknessCommand command, ICommandContext ctx)
    {
        // The thickness change is wrapped in a change process keyed by the plot definition, so it
        // acts on that plot only.
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetStaticLineThicknessProcess(command.Thickness, command.Target)));
    }
}
