/*
 * Applies a series' settings by running a settings process inside a chart series change process,
 * not the plot definition change process the style handlers use.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress, TrackMetric("{8E36D29D-FC48-40BB-8F97-C62C131F7084}")]
[RequiredLicenseCapability(WebApi.Models.LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetSeriesSettingsCommand, ICommandContext>))]
public sealed class SetSeriesSettingsCommandHandler : ICommandHandler<SetSeriesSettingsCommand, ICommandContext>
{
    /// <summary>
    /// Record fields are not null-checked, so null settings reach the process.
    /// </summary>
    public void Execute(SetSeriesSettingsCommand command, ICommandContext commandContext) =>
        commandContext.Run(new ChangeChartSeriesProcess(command.PlotDefinitionKey, new SetSeriesSettingsProcess(command.SeriesKey, command.SeriesSettings)));
}
