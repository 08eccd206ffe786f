/*
 * Carries a push data service with its pending new data task and a cancellation source, exposing
 * the service through both the connected and plain result interfaces.
 */
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    public sealed class PushDataServiceResult(PushDataService dataService, Task<ExternalData> newData, CancellationTokenSource cancellationTokenSource) : IConnectedDataServiceResult, IDataServiceResult
    {
        private readonly CancellationTokenSource _cancellationTokenSource = cancellationTokenSource;

        IConnectedDataService IConnectedDataServiceResult.ConnectedDataService => DataService;
        IDataService IDataServiceResult.DataService => DataService;
        public PushDataService DataService { get; } = dataService;
        public Task<ExternalData> NewData { get; } = newData;

        /// <summary>
        /// Cancelling signals the source passed in; with no source nothing happens.
        /// </summary>
        public void Cancel()
            => _cancellationTokenSource?.Cancel();
    }
}
