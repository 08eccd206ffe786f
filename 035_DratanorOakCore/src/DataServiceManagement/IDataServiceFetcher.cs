/*
 * Fetches external data for a connected data service; CanFetch lets callers check whether this
 * fetcher handles a service first.
 */
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement;

[SystemModel]
public interface IDataServiceFetcher
{
    bool CanFetch(IConnectedDataService dataService);
    Task<ExternalData> FetchAsync(IConnectedDataService dataService, CancellationToken cancellationToken);
}
