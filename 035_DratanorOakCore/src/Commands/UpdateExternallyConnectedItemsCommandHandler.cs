/*
 * Refreshes externally connected items in two passes: first the data of page-object data services,
 * then the template-connected pages. The pending data of every page-object item is awaited
 * together through Solve. Only after all of them finish is each result applied in its own
 * ReplaceDataServicesDataProcess run, with progress reported and a yield between runs. Template
 * pages are updated only after every data replacement has run.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Library;
using Dratanor.Analytics;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.Templates;
using System.Threading.Tasks;using System;using System.Collections.Immutable;using Dratanor.Oak.Core.CalcEngine;using System.Linq;


namespace Dratanor.Oak.Core.Commands
{
	public sealed record UpdateExternallyConnectedItemsCommand(FunctionalList<IExternallyConnectedItem> Items);

	[VisualizeProgress]
	[TrackMetric("e5716ff0-3721-4715-9c3d-e5f71d556e75")]
	
	public sealed class UpdateExternallyConnectedItemsCommandHandler(ITemplateSyncronizer TemplateSyncronizer, IProgressRecorder ProgressRecorder, IDataBroker DataBroker) : IAsyncCommandHandler<UpdateExternallyConnectedItemsCommand, ICommandContext>
    {
        public async Task ExecuteAsync(UpdateExternallyConnectedItemsCommand command, ICommandContext ctx)
        {
            using IProgressRecording pr = ProgressRecorder.Record();

            var items = command.Items;

            // Items of other types, and page-object items whose NewData is null, are dropped here,
            // so Solve never awaits a null task.
            var allSqlRecords = items
            .OfType<PageObjectDataServiceExternallyConnectedItem>()
            .Where(x => x.NewData is not null);

            var solveTasks = allSqlRecords.Select<PageObjectDataServiceExternallyConnectedItem, Task<(Dratanor.Data.DataServices.DataServiceKey key, Dratanor.Data.Infrastructure.ExternalData data)>>(Solve);

            // If any data task faults, WhenAll rethrows, and no replacement and no template update
            // takes place.
            var results = await Task.WhenAll(solveTasks);

            double total = results.Length;
            double counter = 0;

            foreach (var (key, data) in results)
            {
                var builder = ImmutableDictionary.CreateBuilder<Dratanor.Data.DataServices.DataServiceKey, Dratanor.Data.Infrastructure.ExternalData>();
                builder.Add(key, data);

                ctx.Run(new ReplaceDataServicesDataProcess(DataBroker, builder.ToImmutable()));
                await pr.ReportAsync("Updating data...", ++counter / total);
                //give up our time-slice
                await Task.Yield();
            }

            foreach (var item in items)
            {
                // Each template-connected item updates its whole page and is awaited before the
                // next item. Page-object data items and any other kind fall to the default case
                // and are skipped.
                switch (item)
                {
                    case TemplateConnectedPageObjectExternallyConnectedItem templateObject:
                        await TemplateSyncronizer.UpdatePage(templateObject.PageKey);
                        break;
                    case TemplateConnectedPageExternallyConnectedItem page:
                        await TemplateSyncronizer.UpdatePage(page.PageKey);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Pairs the awaited data with the item's key, so each result from WhenAll stays matched to
        /// its data service.
        /// </summary>
        private async Task<(Dratanor.Data.DataServices.DataServiceKey key, Dratanor.Data.Infrastructure.ExternalData data)> Solve(PageObjectDataServiceExternallyConnectedItem item)
        {
            var data = await item.NewData;
            return (item.DataServiceKey, data);
        }
    }
}
