/*
 * Applies a plot label text change by picking one of two plot-definition change processes.
 * Non-empty text is applied as given. Empty text resets the label to a default text and hides it.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;
using Microsoft.Extensions.DependencyInjection;
using Dratanor.Oak.Core.Chart;
using Dratanor.Foundation;
using Dratanor.Data;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Commands;

[AutoRegister(LifestyleType.Scoped, registrationGroup: "CommandHandlers")]
[VisualizeProgress]
[TrackMetric("b9329ae3-9fed-4fd1-a973-55846dd8f913")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
public sealed class SetPlotLabelTextCommandHandler : ICommandHandler<SetPlotLabelTextCommand, ICommandContext>
{
    private ChangePlotDefinitionProcess GetChangePlotDefinitionProcess(SetPlotLabelTextCommand command)
    {
        // Emptiness is judged on the plain-text form of the content, and null or empty text takes
        // the reset path below.
        if (!string.IsNullOrEmpty(command.Data.Content.ToPlainText()))
        {
            return new ChangePlotDefinitionProcess(
                command.PlotDefinitionKey,
                new SetLabelDataProcess(command.Data, command.Target));
        }
        
        // Chart title targets fall back to the chart title default, and every other target gets
        // the axis title default.
        var defaultText = command.Target is AllChartTitleLabelCustomizationTarget
            ? ChartConstants.DefaultChartTitleText
            : ChartConstants.DefaultAxisTitleLabelText;
        
        // Both steps run as one composed process, so the label ends up with the default text
        // stored and its visibility set to false.
        return new ChangePlotDefinitionProcess(
            command.PlotDefinitionKey,
            CompositeProcess.Compose(
                new SetLabelDataProcess(TextContentSetOperation.Initial(Text.FromString(defaultText)), command.Target),
                new SetLabelVisibilityProcess(false, command.Target)
            ));
    }
    
    public void Execute(SetPlotLabelTextCommand command, ICommandContext ctx)
    {
        ctx.Run(GetChangePlotDefinitionProcess(command));
    }
}
