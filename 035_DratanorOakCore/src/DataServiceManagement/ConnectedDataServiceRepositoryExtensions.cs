/*
 * Extension methods that narrow the repository's stream of result batches to one page object and
 * turn its result into a sequence of connection states. OnStateChanged reuses the filtering of
 * OnNewPageObjectDataServiceResult. It then maps each distinct result through ResolveStateResult
 * and switches to the newest inner stream, so a superseded fetch stops reporting.
 */
using System.Reactive.Concurrency;
using Dratanor.Oak.Core.DataServiceManagement.Modules;
using Dratanor.Oak.Core.DocumentModel;
using static System.Reactive.Linq.Observable;

namespace Dratanor.Oak.Core.DataServiceManagement;

public static class ConnectedDataServiceRepositoryExtensions
{
	public static IObservable<IPageObjectDataServiceResult> OnNewPageObjectDataServiceResult(
		this IConnectedDataServiceRepository self, PageObjectKey pageObjectKey)
	{
		// Each batch yields the first result with the given key, or null when the batch has none;
		// DistinctUntilChanged keeps an unchanged result from being re-emitted for every batch.
		return self.OnNewPageObjectDataServiceResults().Select(x => x.FirstOrDefault(p => p.PageObjectKey == pageObjectKey))
			.DistinctUntilChanged();
	}

	public static IObservable<PageObjectDataConnectionStateResult> OnStateChanged(
		this IConnectedDataServiceRepository self, PageObjectKey pageObjectKey, IScheduler scheduler)
	{
		return self.OnNewPageObjectDataServiceResults().Select(x => x.FirstOrDefault(p => p.PageObjectKey == pageObjectKey))
			.DistinctUntilChanged()
			.Select(x => ResolveStateResult(x, scheduler)).Switch();
	}

	private static IObservable<PageObjectDataConnectionStateResult> ResolveStateResult(
		IPageObjectDataServiceResult? result, IScheduler scheduler)
	{
		// A page object absent from the batch produces a single null state rather than an empty
		// stream.
		if (result is null) return Return<PageObjectDataConnectionStateResult>(null!);

		var dataServiceResult = result.DataServiceResult;
		var dataServiceKey = dataServiceResult.ConnectedDataService.Key;
		// Read before awaiting, so the up-to-date case reports the data that was present when the
		// result arrived.
		var currentData = dataServiceResult.ConnectedDataService.GetExternalData();
		var newData = result.DataServiceResult.NewData;

		if (newData is null)
			return Return(new PageObjectDataConnectionStateResult(result.PageObjectKey,
				DataConnectionStateResult.FromUpToDate(dataServiceKey, currentData)));

		Action cancel = result.DataServiceResult.Cancel;

		// The sequence is IsFetching first, then NewDataAvailable or UpToDate depending on
		// IsNewDataAvailable; Catch covers the whole chain, turning cancellation exceptions into
		// Cancelled and any other exception into Faulted.
		return FromAsync(() => newData, scheduler).Select(x =>
				DataServiceModule.IsNewDataAvailable(dataServiceResult, x)
					? new PageObjectDataConnectionStateResult(result.PageObjectKey,
						DataConnectionStateResult.FromNewDataAvailable(dataServiceKey, x))
					: new PageObjectDataConnectionStateResult(result.PageObjectKey,
						DataConnectionStateResult.FromUpToDate(dataServiceKey, currentData)))
			.StartWith(new PageObjectDataConnectionStateResult(result.PageObjectKey,
				DataConnectionStateResult.FromIsFetching(dataServiceKey, cancel)))
			.Catch<PageObjectDataConnectionStateResult, Exception>(x =>
				x is not (TaskCanceledException or OperationCanceledException)
					? Return(new PageObjectDataConnectionStateResult(result.PageObjectKey,
						DataConnectionStateResult.FromFaulted(dataServiceKey, x)))
					: Return(new PageObjectDataConnectionStateResult(result.PageObjectKey,
						DataConnectionStateResult.FromCancelled(dataServiceKey))));
	}
}
