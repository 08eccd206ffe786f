/*
 * Hides chosen categories of a chart. The chart's ChartObjectResult is looked up by its page
 * object key, and HideCategories is applied to that result's structure. The returned structure is
 * then written back by running a SetChartStructureProcess, wrapped in a ChangePageObjectProcess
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
[TrackMetric("e0fece59-ce3b-4cf2-b55f-28f68a771d60")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped,
              typeof(ICommandHandlerBase<ChartObjectExcludeCategoriesCommand, ICommandContext>),
              false, "CommandHandlers", null)]
public sealed class ChartObjectExcludeCategoriesCommandHandler : ICommandHandler<ChartObjectExcludeCategoriesCommand,
    ICommandContext>
{
    private IResultInspector resultInspector;

    public ChartObjectExcludeCategoriesCommandHandler(IResultInspector ResultInspector)
    {
        resultInspector = ResultInspector;
    }

    public void Execute(ChartObjectExcludeCategoriesCommand command, ICommandContext commandContext)
    {
        var result = resultInspector.FindPageObjectResult<ChartObjectResult>(command.PageObjectKey);

        // When no chart result exists for the key, the command ends here and no process is run, so
        // nothing changes.
        if (result is null) return;

        var newStructure = result.Structure.HideCategories(command.CategoryKeys);

        commandContext.Run(new ChangePageObjectProcess<ChartObject>(
                               command.PageObjectKey,
                               new SetChartStructureProcess(newStructure)));
    }
}
