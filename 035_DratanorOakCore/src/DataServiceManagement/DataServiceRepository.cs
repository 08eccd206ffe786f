using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// Holds one result for each data service of a session's project and starts the fetches asked for.
/// A fetch goes to the first fetcher that accepts the data service; its result carries the pending
/// data until the next fetch of that service replaces it.
/// </summary>
public sealed class DataServiceRepository : IDataServiceRepository, IDataRequestService
{
    private readonly ImmutableArray<IDataServiceFetcher> _fetchers;
    private readonly IProjectPipeline _pipeline;
    private readonly BehaviorSubject<ImmutableArray<IDataServiceResult>> _results;
    private readonly IDisposable _subscription;

    public DataServiceRepository(IProjectPipeline pipeline, IEnumerable<IDataServiceFetcher> fetchers)
    {
        _pipeline = pipeline ?? throw new ArgumentNullException(nameof(pipeline));
        _fetchers = fetchers?.ToImmutableArray() ?? throw new ArgumentNullException(nameof(fetchers));
        _results = new BehaviorSubject<ImmutableArray<IDataServiceResult>>(
            CreateResults(_pipeline.LastResult.Project.DataServices, ImmutableArray<IDataServiceResult>.Empty));
        _subscription = _pipeline.Subscribe(x => Publish(CreateResults(x.Project.DataServices, _results.Value)));
    }

    public ImmutableArray<IDataServiceResult> DataServiceResults => _results.Value;

    /// <summary>
    /// Static and connected data services get a result; data kept only in the document has none. A
    /// result is kept while its data service stays the same; a changed or new data service gets a
    /// result with nothing pending.
    /// </summary>
    private static ImmutableArray<IDataServiceResult> CreateResults(ImmutableArray<IDataService> dataServices, ImmutableArray<IDataServiceResult> previous)
    {
        return dataServices
            .Where(x => x is StaticDataService or IConnectedDataService)
            .Select(x => previous.FirstOrDefault(p => ReferenceEquals(p.DataService, x)) ?? CreateResult(x, null, null))
            .ToImmutableArray();
    }

    private static IDataServiceResult CreateResult(IDataService dataService, Task<ExternalData>? newData, CancellationTokenSource? cancellationTokenSource)
    {
        return dataService is StaticDataService staticDataService
            ? new StaticDataServiceResult(staticDataService)
            : new GenericConnectedDataServiceResult((IConnectedDataService)dataService, newData, cancellationTokenSource!);
    }

    public void Dispose()
    {
        _subscription.Dispose();
        _results.OnCompleted();
    }

    public ImmutableArray<Task> Fetch(ImmutableArray<DataServiceKey> requests, CancellationToken cancellationToken)
    {
        return requests.Select(x => FetchAsync(x, cancellationToken)).ToImmutableArray();
    }

    /// <summary>
    /// Completes at once when the project has no such data service or no fetcher accepts it. The
    /// task faults when the fetch does.
    /// </summary>
    public Task FetchAsync(DataServiceKey dataServiceKey, CancellationToken cancellationToken)
    {
        var dataService = _pipeline.LastResult.Project.DataServices.FirstOrDefault(x => x.Key == dataServiceKey);
        if (dataService is not IConnectedDataService connectedDataService)
        {
            return Task.CompletedTask;
        }

        var fetcher = _fetchers.FirstOrDefault(x => x.CanFetch(connectedDataService));
        if (fetcher == null)
        {
            return Task.CompletedTask;
        }

        var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        var newData = fetcher.FetchAsync(connectedDataService, cancellationTokenSource.Token);
        var result = CreateResult(connectedDataService, newData, cancellationTokenSource);

        Publish(_results.Value.Select(x => ReferenceEquals(x.DataService, dataService) ? result : x).ToImmutableArray());
        return newData;
    }

    public IObservable<ImmutableArray<IDataServiceResult>> OnNewDataServiceResults()
    {
        return _results.AsObservable();
    }

    private void Publish(ImmutableArray<IDataServiceResult> results)
    {
        _results.OnNext(results);
    }
}
