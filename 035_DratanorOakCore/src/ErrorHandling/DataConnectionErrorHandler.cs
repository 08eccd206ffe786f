/*
 * Watches the data service repository for new results and reports failures of their data-loading
 * tasks. From each batch it keeps the NewData tasks of connected results, drops nulls, and awaits
 * each task that is still running or already faulted. A caught exception is unwrapped from
 * AggregateException and checked against a list of expected data, Excel and cancellation
 * exceptions. Only the rest reach the top-level handler. Disposing ends the subscription, but
 * awaits already started run on.
 */
using System.IO;
using System.Reactive.Linq;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Readers.Excel.Exceptions;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DataServiceManagement;

namespace Dratanor.Oak.Core.ErrorHandling;

public sealed class DataConnectionErrorHandler : IDisposable
{
    private readonly IDataServiceRepository _dataServiceRepository;
    private readonly IDisposable _subscription;
    private readonly ITopLevelExceptionHandler _topLevelExceptionHandler;

    public DataConnectionErrorHandler(IDataServiceRepository dataServiceRepository, ITopLevelExceptionHandler topLevelExceptionHandler)
    {
        _dataServiceRepository = dataServiceRepository;
        _topLevelExceptionHandler = topLevelExceptionHandler;
        _subscription = _dataServiceRepository.OnNewDataServiceResults()
                                              .Select(x => x.OfType<IConnectedDataServiceResult>().Select(a => a.NewData).ExceptNulls())
                                              .Subscribe(MonitorExceptions);
    }

    private void Handle(Exception ex)
    {
        // Each inner exception is reported on its own, so a filtered type inside an aggregate
        // stays filtered while the others still reach the handler; the aggregate itself is not
        // reported.
        if (ex is AggregateException exception)
        {
            foreach (var inner in exception.InnerExceptions)
            {
                Handle(inner);
            }

            return;
        }

        if (ShouldHandle(ex))
        {
            _topLevelExceptionHandler.HandleException(ex);
        }
    }

    private void MonitorExceptions(IEnumerable<Task> tasks)
    {
        foreach (var task in tasks)
        {
            // Tasks that have already succeeded or been canceled are skipped. Running tasks are
            // awaited so that a later fault is still seen.
            if (!task.IsCompleted || task.IsFaulted)
            {
                _ = ObserveFaultAsync(task);
            }
        }
    }

    private static bool ShouldHandle(Exception ex)
    {
        // Exceptions of these types are dropped without reaching the top-level handler.
        return ex is not FileNotFoundException and
                     not WorksheetMissingException and
                     not NamedRangeMissingException and
                     not ExcelSuspendedException and
                     not ExcelStartupException and
                     not RangeExceedsLegalReadSizeException and
                     not TaskCanceledException and
                     not OperationCanceledException and
                     not ExcelConnectionFailedException and
                     not ExcelBusyException;
    }

    public void Dispose()
    {
        _subscription.Dispose();
    }

    private async Task ObserveFaultAsync(Task task)
    {
        try
        {
            // Awaiting rethrows the task's first exception, not the AggregateException held in
            // task.Exception.
            await task;
        }
        catch (Exception ex)
        {
            Handle(ex);
        }
    }
}
