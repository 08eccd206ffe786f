/*
 * Handles the command that sets the value axis key of chart series. It hands the context a chart
 * series process for the command's plot definition key, wrapping an inner process built from the
 * command's series keys and target value axis key.
 */
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands
{
    [VisualizeProgress]
    [TrackMetric("fc576f3b-5b30-49f0-8c80-2e3c2a7cbe76")]
    [RequiredLicenseCapability(LicenseCapability.Edit)]
    public sealed class SetSeriesValueAxisKeyCommandHandler : ICommandHandler<SetSeriesValueAxisKeyCommand, ICommandContext>
    {
        public void Execute(SetSeriesValueAxisKeyCommand command, ICommandContext ctx)
        {
            // The command's keys pass straight to the processes without checks here; the context
            // runs the result.
            ctx.Run(new ChangeChartSeriesProcess(command.PlotDefinitionKey, new SetSeriesValueAxisKeyProcess(command.SeriesKeys, command.ValueAxisKey)));
        }
    }
}
