/*
 * Wraps a random data service, its pending new data task and the cancellation source for that
 * load; ConnectedDataService and DataService both return the same random service.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    public sealed class RandomDataServiceResult(RandomDataService randomDataService, Task<ExternalData> newData, CancellationTokenSource cancellationTokenSource)
        : IRandomDataServiceResult,
          IConnectedDataServiceResult
    {
        private readonly CancellationTokenSource _cancellationTokenSource = cancellationTokenSource;

        public IConnectedDataService ConnectedDataService => RandomDataService;
        public IDataService DataService => RandomDataService;
        public Task<ExternalData> NewData { get; }=newData;
        public RandomDataService RandomDataService { get; }=randomDataService;

        /// <summary>
        /// When no token source was given, Cancel does nothing.
        /// </summary>
        public void Cancel()
            => _cancellationTokenSource?.Cancel();
    }
}
