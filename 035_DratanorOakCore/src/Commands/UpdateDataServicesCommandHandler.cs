/*
 * Replaces data service data with new external data, one service at a time, while reporting
 * progress. For each entry of the command's dictionary it builds a one-entry dictionary, runs a
 * ReplaceDataServicesDataProcess through the command context with the data broker, reports the
 * share done and yields before the next entry.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Library;
using Dratanor.Analytics;
using System.Threading.Tasks;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using System.Collections.Immutable;using System.Linq;


namespace Dratanor.Oak.Core.Commands
{
	public record UpdateDataServicesCommand(ImmutableDictionary<Dratanor.Data.DataServices.DataServiceKey, Dratanor.Data.Infrastructure.ExternalData> NewDataSet);

	[VisualizeProgress]
	[TrackMetric("53D62CE2-C4C2-468B-A264-47161EE1BB07")]
	[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.EditData)]
	
	public sealed class UpdateDataServicesCommandHandler(IProgressRecorder ProgressRecorder, IDataBroker DataBroker) : IAsyncCommandHandler<UpdateDataServicesCommand, ICommandContext>
    {
        public async Task ExecuteAsync(UpdateDataServicesCommand command, ICommandContext commandContext)
        {
            using IProgressRecording pr = ProgressRecorder.Record();

            var items = command.NewDataSet;
            // Held as a double so that counter / total gives a fraction: 4 entries report 0.25,
            // 0.5, 0.75 and 1. An empty set skips the loop, so no division is done.
            double total = items.Count;
            double counter = 0;

            foreach (var item in items)
            {
                var builder = ImmutableDictionary.CreateBuilder<Dratanor.Data.DataServices.DataServiceKey, Dratanor.Data.Infrastructure.ExternalData>();
                builder.Add(item.Key, item.Value);

                commandContext.Run(new ReplaceDataServicesDataProcess(DataBroker, builder.ToImmutable()));
                await pr.ReportAsync("Updating data...", ++counter / total);
                //give up our time-slice
                await Task.Yield();
            }

            return;
        }
    }
}
