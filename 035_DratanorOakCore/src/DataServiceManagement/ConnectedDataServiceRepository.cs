/*
 * Keeps an up-to-date list that pairs each data-driven page object with the connected result of
 * the data service it draws from. The constructor subscribes the combined stream into a behavior
 * subject, which starts as an empty list, so the latest list can be read synchronously or
 * observed. The stream pairs the latest results from the data service repository with a mapping
 * from page object to data source, rebuilt on each project pipeline emission. Disposing ends that
 * subscription.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;

using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.DataServiceManagement;

public sealed class ConnectedDataServiceRepository : IConnectedDataServiceRepository, IDisposable
{
    private readonly BehaviorSubject<ImmutableArray<IPageObjectDataServiceResult>> _onNewDataServiceResults = new(ImmutableArray<IPageObjectDataServiceResult>.Empty);
    private readonly IProjectInspection _projectInspection;
    private readonly IProjectPipeline _projectPipeline;
    private readonly IDataServiceRepository _dataServiceRepository;
    private readonly IDisposable _sub;

    public ConnectedDataServiceRepository(
        IProjectPipeline projectPipeline,
        IProjectInspection projectInspection,
        IDataServiceRepository dataServiceRepository)
    {
        _projectPipeline = projectPipeline;
        _projectInspection = projectInspection;
        _dataServiceRepository = dataServiceRepository;
        _sub = OnNewPageObjectDataServiceResultsCore().Subscribe(_onNewDataServiceResults);
    }

    private ImmutableArray<(PageObjectKey PageObjectKey, DataServiceKey DataServceKey)> GetPageObjectMappings(Project project)
        => _projectInspection.FindPageObjects<IDataDrivenPageObject>(project)
        .Select(x => (x.Key, x.DataSourceKey)).ToImmutableArray();

    /// <summary>
    /// A new mapping is emitted only when the page object list differs from the previous emission,
    /// as judged by the functional list's equality.
    /// </summary>
    private IObservable<ImmutableDictionary<PageObjectKey, DataServiceKey>> PageObjectDataServiceMapping() =>
        _projectPipeline.Select(x => _projectInspection.FindPageObjects<IDataDrivenPageObject>(x.Project)
        .ToFunctionalList()).DistinctUntilChanged()
        .Select(x => x.ToImmutableDictionary(a => a.Key, b => b.DataSourceKey));

    /// <summary>
    /// Page objects whose data service has no connected result are dropped. Several page objects
    /// that share one data service each get their own entry wrapping the same result.
    /// </summary>
    private ImmutableArray<IPageObjectDataServiceResult> ToResults(ImmutableDictionary<DataServiceKey, IConnectedDataServiceResult> result, ImmutableDictionary<PageObjectKey, DataServiceKey> mapping)
        => mapping.Select(m => (m.Key, result.TryGetValue(m.Value, out var r) ? r : null)).Where(m => m.Item2 is not null).Select(m => new PageObjectDataServiceResult(m.Key, m.Item2!)).ToImmutableArray<IPageObjectDataServiceResult>();

    public void CancelAll()
    {
        // Only connected results can be cancelled; any other result is skipped.
        foreach (var dataServiceResult in _dataServiceRepository.DataServiceResults)
        {
            if (dataServiceResult is IConnectedDataServiceResult connectedDataServiceResult)
            {
                connectedDataServiceResult.Cancel();
            }
        }
    }

    public void Dispose()
    {
        _sub.Dispose();
    }

    /// <summary>
    /// CombineLatest emits only after both the results stream and the mapping stream have produced
    /// a value, and then again whenever either one changes. Each call builds a separate chain.
    /// </summary>
    public IObservable<ImmutableArray<IPageObjectDataServiceResult>> OnNewPageObjectDataServiceResultsCore() =>
        _dataServiceRepository.OnNewDataServiceResults()
            .Select(x => x.OfType<IConnectedDataServiceResult>().ToImmutableDictionary(a => a.DataService.Key))
            .CombineLatest(PageObjectDataServiceMapping(), ToResults);

    public IObservable<ImmutableArray<IPageObjectDataServiceResult>> OnNewPageObjectDataServiceResults() =>
    _onNewDataServiceResults;

    public ImmutableArray<IPageObjectDataServiceResult> PageObjectDataServiceResults() => _onNewDataServiceResults.Value;
}
