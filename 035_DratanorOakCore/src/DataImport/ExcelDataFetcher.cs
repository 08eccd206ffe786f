/*
 * Runs Excel imports on the Excel scheduler: each fetch queues a request with its own completion
 * source and schedules a drain loop. The loop opens one import session, serves queued requests
 * until none arrives for a second, and completes each source with a result, cancellation or
 * exception, which the awaiting caller receives.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Excel.Augmentation;
using Dratanor.Excel.Augmentation.Session;

namespace Dratanor.Oak.Core.DataImport;

/// <summary>
/// Fetches data from WorkbookData sources.
/// </summary>
public sealed class ExcelDataFetcher : IExcelDataFetcher, IDisposable
{
	/// <summary>
	/// Represents the data needed for fetching an excel range in a View Thread (VT) reliable way.
	/// </summary>
	private record Intermediary(IExcelImportDefinition ImportDefinition, bool ReadStructureProperties, TaskCompletionSource<DataImportResult> Tcs, CancellationToken CancellationToken);

	private readonly IExcelImportSessionFactory _excelImportSessionFactory;
	private readonly IExcelScheduler _scheduler;
	/// <summary>
	/// Filled by callers, drained on the scheduler.
	/// </summary>
	private readonly BlockingCollection<Intermediary> _queue = new();

	public ExcelDataFetcher(IExcelImportSessionFactory excelImportSessionFactory, IExcelScheduler scheduler)
	{
		_excelImportSessionFactory = excelImportSessionFactory;
		_scheduler = scheduler;
	}

	/// <summary>
	/// Completes the caller's task as cancelled as soon as the token fires, even while the request
	/// still waits in the queue.
	/// </summary>
	private void OnCancelled(object? state)
	{
		if (state is Intermediary intermediary)
		{
			intermediary.Tcs.TrySetCanceled();
		}
	}

	private void RunCore()
	{
		// An earlier drain loop may already have taken this request, so an empty queue means no
		// session is opened.
		if (_queue.Count == 0) return;
		using var excelImportSession = _excelImportSessionFactory.Create();
		// Waits up to 1000 ms for more work so closely spaced fetches share one session.
		while (_queue.TryTake(out var intermediary, 1000))
		{
			var (importDefinition, readStructureProperties, tcs, cancellationToken) = intermediary;
			// Skips requests whose caller already gave up; TrySet tolerates the token callback
			// having completed the task first.
			if (cancellationToken.IsCancellationRequested)
			{
				tcs.TrySetCanceled();
				continue;
			}
			try
			{
				var result = excelImportSession.Import(importDefinition, readStructureProperties, cancellationToken);
				tcs.TrySetResult(result);
			}
			catch (OperationCanceledException ex)
			{
				tcs.TrySetCanceled(ex.CancellationToken);
			}
			catch (Exception ex)
			{
				tcs.TrySetException(ex);
			}
		}
	}

	private void Run()
	{
		_scheduler.InvokeAsync(RunCore, TaskCreationOptions.DenyChildAttach);
	}

	/// <inheritdoc/>
	public void Dispose()
	{
		_queue.Dispose();
	}

	public async Task<ExternalData> FetchAsync(IExcelImportDefinition importDefinition, CancellationToken cancellationToken)
	{
		var (data, _) = await FetchWithStructureAsync(importDefinition, false, cancellationToken);
		return data;
	}

	public Task<(ExternalData data, StructureProperties propertiesMap)> FetchWithStructureAsync(IExcelImportDefinition importDefinition, CancellationToken cancellationToken)
		=> FetchWithStructureAsync(importDefinition, true, cancellationToken);

	private async Task<(ExternalData data, StructureProperties propertiesMap)> FetchWithStructureAsync(IExcelImportDefinition importDefinition, bool readStructureProperties, CancellationToken cancellationToken)
	{
		var tcs = new TaskCompletionSource<DataImportResult>();
		var intermediary = new Intermediary(importDefinition, readStructureProperties, tcs, cancellationToken);
		cancellationToken.Register(OnCancelled, intermediary);

		_queue.Add(intermediary);
		Run();

		var result = await tcs.Task;

		// The timestamp is taken when the awaited import completes, in UTC.
		return (new ExternalData(result.Data.ToDenseDataStorage(), DateTime.UtcNow), result.StructureProperties);
	}
}
