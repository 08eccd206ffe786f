/*
 * Pairs a SQL data service with the task producing its new external data and the token source that
 * can stop it; the service is also returned as the connected and the plain data service.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    public sealed class SqlDataServiceResult(SqlDataService dataService, Task<ExternalData> newData, CancellationTokenSource cancellationTokenSource)
        : ISqlDataServiceResult,
          IConnectedDataServiceResult
    {
        private readonly CancellationTokenSource _cancellationTokenSource = cancellationTokenSource;

        public IConnectedDataService ConnectedDataService => SqlDataService;
        public IDataService DataService => SqlDataService;
        public SqlDataService SqlDataService { get; } = dataService;
        public Task<ExternalData> NewData { get; } = newData;

        /// <summary>
        /// Does nothing if no source was supplied.
        /// </summary>
        public void Cancel()
            => _cancellationTokenSource?.Cancel();
    }
}
