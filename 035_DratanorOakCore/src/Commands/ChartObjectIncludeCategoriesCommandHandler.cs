/*
 * Shows hidden categories of a chart again. The chart's ChartObjectResult is looked up by page
 * object key, and UnhideCategories is applied to that result's structure. The returned structure
 * is then written back by running a SetChartStructureProcess, wrapped in a ChangePageObjectProcess
 * for the same key, through the command context.
 */
using System.Collections.Immutable;

using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;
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
              typeof(ICommandHandlerBase<ChartObjectIncludeCategoriesCommand, ICommandContext>),
              false, "CommandHandlers", null)]
public sealed class ChartObjectIncludeCategoriesCommandHandler : ICommandHandler<ChartObjectIncludeCategoriesCommand,
    ICommandContext>
{
    private IResultInspector resultInspector;

    public ChartObjectIncludeCategoriesCommandHandler(IResultInspector ResultInspector)
    {
        resultInspector = ResultInspector;
    }

    public void Execute(ChartObjectIncludeCategoriesCommand command, ICommandContext commandContext)
    {
        var result = resultInspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey);

        // When no chart result exists for the key, the command ends here and no process is run, so
        // nothing changes.
        if (result is null) return;

        var newStructure = result.Structure.UnhideCategories(command.CategoryKeys);

        commandContext.Run(new ChangePageObjectProcess<ChartObject>(
                               command.PageObjectKey,
                               new SetChartStructureProcess(newStructure)));
    }
}
