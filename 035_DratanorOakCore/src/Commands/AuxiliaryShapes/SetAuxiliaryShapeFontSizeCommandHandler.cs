/*
 * Handles the command that sets the font size of an auxiliary shape's label. It runs one
 * plot-definition change for the command's plot definition key through the command context, and
 * that change wraps a label font-size process built from the command's size and target.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

[VisualizeProgress]
[TrackMetric("fde7e856-399d-48d7-b5f9-e0a25c73d96c")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeFontSizeCommand, ICommandContext>))]
public sealed class SetAuxiliaryShapeFontSizeCommandHandler : ICommandHandler<SetAuxiliaryShapeFontSizeCommand, ICommandContext>
{
    public void Execute(SetAuxiliaryShapeFontSizeCommand command, ICommandContext ctx)
    {
        // The font-size process is not run directly; it is passed to ChangePlotDefinitionProcess,
        // and only that outer process is handed to ctx.Run.
        ctx.Run(new ChangePlotDefinitionProcess(
            command.PlotDefinitionKey,
            new SetLabelFontSizeProcess(command.Size, command.Target)));
    }
}
