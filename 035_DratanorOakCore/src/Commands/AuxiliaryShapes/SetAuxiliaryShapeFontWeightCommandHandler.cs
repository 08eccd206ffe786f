/*
 * Handles the font weight command by running, through the command context, a page-object change
 * for the chart object keyed by the command, which wraps a static font-weight process built from
 * the weight and target.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[VisualizeProgress]
[TrackMetric("b5d50ed4-1a55-4d35-a19e-292494f80d8c")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeFontWeightCommand, ICommandContext>))]
public sealed class SetAuxiliaryShapeFontWeightCommandHandler : ICommandHandler<SetAuxiliaryShapeFontWeightCommand, ICommandContext>
{
    public void Execute(SetAuxiliaryShapeFontWeightCommand command, ICommandContext ctx)
    {
        // Same shape as the style and underline handlers; only the inner static font-weight
        // process differs, and only the outer page-object process reaches ctx.Run.
        ctx.Run(new ChangePageObjectProcess<DocumentModel.ChartObject>(
            command.PageObjectKey,
            new SetChartObjectStaticFontWeightProcess(command.FontWeight, command.Target)));
    }
}
