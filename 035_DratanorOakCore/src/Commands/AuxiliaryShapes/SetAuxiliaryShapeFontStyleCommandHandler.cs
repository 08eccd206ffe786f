/*
 * Handles the font style command. It runs, through the command context, a page-object change for
 * the chart object named by the command's key, and that change wraps a static font-style process
 * built from the command's font style and target.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[VisualizeProgress]
[TrackMetric("420b37aa-9939-4463-93af-9017403e3c6c")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeFontStyleCommand, ICommandContext>))]
public sealed class SetAuxiliaryShapeFontStyleCommandHandler : ICommandHandler<SetAuxiliaryShapeFontStyleCommand, ICommandContext>
{
    public void Execute(SetAuxiliaryShapeFontStyleCommand command, ICommandContext ctx)
    {
        // The generic argument fixes the page object kind to DocumentModel.ChartObject, written
        // fully qualified; the style process is nested inside this process rather than run on its
        // own.
        ctx.Run(new ChangePageObjectProcess<DocumentModel.ChartObject>(
            command.PageObjectKey,
            new SetChartObjectStaticFontStyleProcess(command.FontStyle, command.Target)));
    }
}
