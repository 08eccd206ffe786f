/*
 * Subscribes to a fetch signal on Start and asks the data request service to fetch each key it
 * yields, observed on the given scheduler. The subscription sits in a SerialDisposable, so calling
 * Start again disposes the previous subscription, and Dispose ends the current one.
 */
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Dratanor.Logging;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.DataConnections;

/// <summary>
///     Triggers auto fetch data services that have changed externally when active.
/// </summary>
public sealed class DataServiceRepositoryFileWatcher : ISessionService
{
    private readonly Configuration.IConfiguration _configuration;
    private readonly IDataRequestService _dataRequestService;
    private readonly IDataServicesFetchSignal _dataServiceDataChangeSignal;
    private readonly IScheduler _scheduler;
    private readonly SerialDisposable _subscription = new();

    public DataServiceRepositoryFileWatcher(IDataServicesFetchSignal dataServiceDataChangeSignal,
        IDataRequestService dataRequestService, IScheduler scheduler, Configuration.IConfiguration configuration)
    {
        _dataServiceDataChangeSignal = dataServiceDataChangeSignal;
        _dataRequestService = dataRequestService;
        _scheduler = scheduler;
        _configuration = configuration;
    }

    public void Dispose()
    {
        _subscription.Dispose();
    }

    public void Start()
    {
        // The AutoFetch setting is checked for each key rather than once at Start, so changing it
        // affects later keys without a restart. Signal errors go to Logger.Log.
        _subscription.Disposable = _dataServiceDataChangeSignal.Signal().Where(_ => _configuration.IsEnabled("AutoFetch")).ObserveOn(_scheduler)
            .Subscribe(x => _dataRequestService.FetchAsync(x, CancellationToken.None), Logger.Log);
    }
}
