/*
 * Sets the text of a callout label on a plot definition and then restyles that text, as one
 * composite project change. The command carries the text operation, the customization target and
 * the plot key. The handler wraps two plot-definition processes for the same key and runs them
 * together through the command context.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.WebApi.Models;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Data supplies both the new content and the TextStyleSetMode that the style step uses.
    /// </summary>
    public record struct SetCalloutLabelTextCommand(TextContentSetOperation Data, IStaticCustomizationTarget Target, PlotDefinitionKey PlotDefinitionKey);

    [TrackMetric("18aa5685-ea01-40cd-9c62-3746087deb60"), RequiredLicenseCapability(LicenseCapability.Create), VisualizeProgress]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetCalloutLabelTextCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class SetCalloutLabelTextCommandHandler
        : ICommandHandler<SetCalloutLabelTextCommand, ICommandContext>
    {
        public void Execute(SetCalloutLabelTextCommand command, ICommandContext ctx)
        {
            // Built once from the target, so the style step addresses the same text within the
            // target that the content step writes.
            var textWithinTarget = TextWithinCustomizationTarget.Create(command.Target);

            // Content is listed first and style second, and both address the same plot key inside
            // one composite process.
            ctx.Run(CompositeProjectProcess.Create(
            [
                ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, new SetCalloutContentProcess(command.Data, command.Target)),
                ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, new SetPlotDefinitionStaticTextStyleProcess(textWithinTarget, command.Data.TextStyleSetMode))
            ]));
        }
    }
}
