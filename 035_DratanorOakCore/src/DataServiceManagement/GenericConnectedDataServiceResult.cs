/*
 * Holds a connected data service together with its optional pending data task and the token source
 * that cancels it; DataService returns the same object as ConnectedDataService.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DataServiceManagement;

public sealed class GenericConnectedDataServiceResult(
	IConnectedDataService connectedDataService,
	Task<ExternalData>? newData,
	CancellationTokenSource cancellationTokenSource)
	: IConnectedDataServiceResult
{
	private readonly CancellationTokenSource? _cancellationTokenSource = cancellationTokenSource;

	public IConnectedDataService ConnectedDataService { get; } = connectedDataService;

	public IDataService DataService => ConnectedDataService;

	public Task<ExternalData>? NewData { get; } = newData;

	public void Cancel()
	{
		// Only signals the token source; NewData itself is not touched here.
		_cancellationTokenSource?.Cancel();
	}
}
