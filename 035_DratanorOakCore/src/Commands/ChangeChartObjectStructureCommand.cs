using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Gives the chart identified by the page object key a new structure (its series editor reorders
/// the series this way).
/// </summary>
public sealed record ChangeChartObjectStructureCommand(PageObjectKey PageObjectKey, ChartStructure ChartStructure);

[VisualizeProgress]
[TrackMetric("5AAFE7BA-FACF-4F6E-8D62-3F5093FC9FE0")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<ChangeChartObjectStructureCommand, ICommandContext>))]
public sealed class ChangeChartObjectStructureCommandHandler : ICommandHandler<ChangeChartObjectStructureCommand, ICommandContext>
{
    public void Execute(ChangeChartObjectStructureCommand command, ICommandContext ctx)
    {
        ctx.Run(new ChangeChartStructureProcess(command.PageObjectKey, command.ChartStructure));
    }
}
