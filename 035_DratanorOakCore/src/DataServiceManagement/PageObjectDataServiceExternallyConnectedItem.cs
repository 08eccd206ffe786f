/*
 * Represents one page object's link to a connected data service as an externally connected item.
 * The constructor picks a connection description from the service's concrete type. Key, state and
 * exception streams are read live from the shared repository by page object key, so they reflect
 * whatever result the repository holds for that object at the time of reading.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DataServiceManagement;

#nullable enable

public class PageObjectDataServiceExternallyConnectedItem
    : IExternallyConnectedItem
{
    private readonly IConnectedDataServiceRepository _connectedDataServiceRepository;
    private readonly IConnectedDataServiceResult _dataServiceResult;
    private readonly PageObjectKey _pageObjectKey;
    private readonly IScheduler _scheduler;

    public PageObjectDataServiceExternallyConnectedItem(PageObjectKey pageObjectKey, PageKey pageKey, IConnectedDataServiceResult dataServiceResult, IConnectedDataServiceRepository connectedDataServiceRepository, IScheduler scheduler)
    {
        _pageObjectKey = pageObjectKey;
        PageKey = pageKey;
        _dataServiceResult = dataServiceResult;
        _connectedDataServiceRepository = connectedDataServiceRepository;
        _scheduler = scheduler;

        IConnectedDataService dataService = dataServiceResult.ConnectedDataService;
        // Excel services are described by file path and SQL services by connection string and
        // name; any other service falls back to its data service key.
        IExternalConnection externalConnection = dataService switch
        {
            ExcelDataService excelDataService
                => new DataServiceExternalFileConnection(excelDataService.FilePath),
            SqlDataService sqlDataService
                => new SqlDataServiceExternalConnection(sqlDataService.Definition.ConnectionString, sqlDataService.Definition.ConnectionName),
            _
                => new DataServiceExternalConnection(dataServiceResult.DataService.Key),
        };

        ExternalConnection = externalConnection;
    }

    public DataServiceKey DataServiceKey
    {
        get
        {
            // Looked up on each read: the first repository entry for this page object supplies the
            // key, and with no matching entry the result is the type's default value, which Key,
            // Equals and GetHashCode then use.
            return _connectedDataServiceRepository.PageObjectDataServiceResults()
              .Where(x => x.PageObjectKey == _pageObjectKey)
              .Select(x => x.DataServiceResult.DataService.Key)
              .FirstOrDefault()!;
        }
    }

    /// <summary>
    /// A null state from the repository maps to an empty exception list.
    /// </summary>
    public IObservable<FunctionalList<Exception>> Exceptions
        => _connectedDataServiceRepository.OnStateChanged(_pageObjectKey, _scheduler)
                                   .Select(x => x?.DataConnectionStateResult.Exceptions.ToFunctionalList() ?? FunctionalList<Exception>.Empty);

    public IExternalConnection ExternalConnection { get; }

    public object Key => (PageObjectKey, DataServiceKey);

    public Task<ExternalData> NewData
        => _dataServiceResult.NewData;

    public PageKey PageKey { get; }

    public PageObjectKey PageObjectKey => _pageObjectKey;

    /// <summary>
    /// A missing state is reported as Faulted.
    /// </summary>
    public IObservable<DataConnectionState> State
        => _connectedDataServiceRepository.OnStateChanged(_pageObjectKey, _scheduler)
                                  .Select(x => x?.DataConnectionStateResult.DataConnectionState ?? DataConnectionState.Faulted);

    /// <summary>
    /// NewData is compared by reference, so two items for the same object and service are equal
    /// only when they share the same pending load task.
    /// </summary>
    public override bool Equals(object? obj)
        => obj is PageObjectDataServiceExternallyConnectedItem other
        && DataServiceKey.Equals(other.DataServiceKey)
        && NewData == other.NewData
        && PageObjectKey.Equals(other.PageObjectKey);

    public override int GetHashCode()
        => ((unchecked(700021752 * -1521134295) + DataServiceKey.GetHashCode()) * -1521134295 + (NewData?.GetHashCode() ?? 0)) * -1521134295 + PageObjectKey.GetHashCode();
}
