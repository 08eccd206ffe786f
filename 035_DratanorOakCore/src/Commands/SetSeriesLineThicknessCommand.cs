/*
 * Changes the line thickness of a static customization target in one plot definition. The command
 * holds the thickness, target and plot definition key. Its handler gives the key and a
 * SetStaticLineThicknessProcess, built from thickness and target, to a ChangePlotDefinitionProcess
 * and runs that.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using System;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetSeriesLineThicknessCommand
    {
        public SetSeriesLineThicknessCommand(double thickness, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
        {
            Thickness = thickness;
            // Only the target is null-checked. Thickness is passed on with no range check, so zero
            // or negative values reach the process.
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
        public double Thickness { get; }
    }

    [RequiredLicenseCapability(LicenseCapability.Edit)]
    [Analytics.TrackMetric("8daa1d29-ed72-4327-a8f1-97cf4de67165")]
    [VisualizeProgress]
    public sealed class SetSeriesLineThicknessCommandHandler
        : ICommandHandler<SetSeriesLineThicknessCommand, ICommandContext>
    {
        public void Execute(SetSeriesLineThicknessCommand command, ICommandContext ctx)
        {
            // The inner process carries the styling values, and the outer one receives the plot
            // definition key.
            ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetStaticLineThicknessProcess(command.Thickness, command.Target)));
        }
    }
}
