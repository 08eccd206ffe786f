/*
 * Shows hidden series of a chart again. The chart's ChartObjectResult is found through the
 * injected inspector, and UnhideSeries is applied to its structure. The returned structure is
 * applied as a SetChartStructureProcess, nested in a ChangePageObjectProcess for the same page
 * object key, which the command context runs.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Marks the handler as needing the Edit license capability and registers it as a scoped handler
/// for this command.
/// </summary>
[VisualizeProgress]
[TrackMetric("9ad37f5f-e811-45d4-a762-ceb975344033")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped,
              typeof(ICommandHandlerBase<ChartObjectIncludeSeriesCommand, ICommandContext>),
              false, "CommandHandlers", null)]
public sealed class ChartObjectIncludeSeriesCommandHandler : ICommandHandler<ChartObjectIncludeSeriesCommand,
    ICommandContext>
{
    private IResultInspector resultInspector;

    public ChartObjectIncludeSeriesCommandHandler(IResultInspector ResultInspector)
    {
        resultInspector = ResultInspector;
    }

    public void Execute(ChartObjectIncludeSeriesCommand command, ICommandContext commandContext)
    {
        var result = resultInspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey);

        // A missing chart result ends the command without running any process, so nothing is
        // changed.
        if (result is null) return;

        var newStructure = result.Structure.UnhideSeries(command.SeriesKeys);

        commandContext.Run(new ChangePageObjectProcess<ChartObject>(command.PageObjectKey,
                                                                    new SetChartStructureProcess(newStructure)));
    }
}
