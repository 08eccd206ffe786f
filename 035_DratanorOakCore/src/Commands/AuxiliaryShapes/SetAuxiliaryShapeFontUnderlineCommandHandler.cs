/*
 * Handles the underline command by wrapping a static font-underline process, built from the flag
 * and target, inside a page-object change for the chart object keyed by the command, and running
 * that change through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

/// <summary>
/// Registered with scoped lifetime under ICommandHandlerBase for this command type, requires the
/// Edit license capability, and is tracked under its own metric identifier.
/// </summary>
[VisualizeProgress]
[TrackMetric("1EF8FCAF-4B09-44BC-898E-A31CDFA98EB4")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeFontUnderlineCommand, ICommandContext>))]
public sealed class SetAuxiliaryShapeFontUnderlineCommandHandler : ICommandHandler<SetAuxiliaryShapeFontUnderlineCommand, ICommandContext>
{
    public void Execute(SetAuxiliaryShapeFontUnderlineCommand command, ICommandContext ctx)
    {
        ctx.Run(new ChangePageObjectProcess<DocumentModel.ChartObject>(
            command.PageObjectKey,
            new SetChartObjectStaticFontUnderlineProcess(command.FontUnderline, command.Target)));
    }
}
