using System.Threading.Tasks;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

/// <summary>
/// A service that has data import from external source.
/// </summary>
public interface IConnectedDataServiceResult : IDataServiceResult
{
    IConnectedDataService ConnectedDataService { get; }
    /// <summary>
    /// The task completes when new data has been fetched from the source; Cancel stops the fetch.
    /// </summary>
    Task<ExternalData> NewData { get; }

    void Cancel();
}
