/*
 * Starts data fetches by data service key, one at a time or as a batch; the batch form returns an
 * array of tasks and shares one cancellation token.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    [SystemModel]
    public interface IDataRequestService
    {
        Task FetchAsync(DataServiceKey dataServiceKey, CancellationToken cancellationToken);
        ImmutableArray<Task> Fetch(ImmutableArray<DataServiceKey> requests, CancellationToken cancellationToken);
    }
}
