/*
 * Applies a new import definition to an Excel data service in two replacement steps: first the
 * service with only the new definition, then the same service with data imported for that
 * definition. If the import throws UserViewableException, the definition change is already in
 * place, so the handler starts a tracker fetch for the service's key when its tracker is
 * connected, then rethrows.
 */
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Tracking;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    [VisualizeProgress]
    [TrackMetric("d098ec8e-1a12-43e1-95fb-b3b3c8adeaf1")]
    public sealed class ReplaceDataServiceWithNewDefinitionCommandHandler :
        ICommandHandler<ReplaceDataServiceWithNewDefinitionCommand, ICommandContext>
    {
        private readonly IDataServiceManager _dataServiceManager;
        private readonly IExcelDataImporter _excelDataImporter;

        public ReplaceDataServiceWithNewDefinitionCommandHandler(IExcelDataImporter excelDataImporter, IDataServiceManager dataServiceManager)
        {
            _excelDataImporter = excelDataImporter;
            _dataServiceManager = dataServiceManager;
        }

        public void Execute(ReplaceDataServiceWithNewDefinitionCommand command, ICommandContext ctx)
        {
            ExcelDataService newDataService = command.DataService.WithDefinition(command.NewDefinition);
            ctx.Execute(new ReplaceDataServiceCommand(newDataService));

            try
            {
                // Async.RunSync waits on the import task here, so the second replacement is built
                // from the fetched data.
                var newData = Async.RunSync(() => _excelDataImporter.FetchAsync(newDataService.Definition));
                var newDataService2 = new ReplaceDataServiceCommand(newDataService.WithExternalData(newData));
                ctx.Execute(newDataService2);
            }
            catch (UserViewableException)
            {
                // GetTracker can return a tracker that is not connected; StartFetch needs a
                // connected one, so other trackers are skipped before the rethrow.
                if (_dataServiceManager.GetTracker(newDataService.Key) is IConnectedDataServiceTracker tracker)
                {
                    _dataServiceManager.StartFetch(tracker);
                }
                throw;
            }
        }
    }
}
