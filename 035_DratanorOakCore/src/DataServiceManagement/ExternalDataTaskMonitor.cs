/*
 * Tracks the most recent data fetch task and reports its outcome through the constructor's
 * callbacks, ignoring tasks that a newer call to OnNewTask has replaced. Each call stores the
 * task, signals empty or fetching, and returns a task that finishes after the outcome callback has
 * run.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DataServiceManagement;

public sealed class ExternalDataTaskMonitor
{
	private readonly Action<long> _onCancelled;
	private readonly Action<long, ExternalData> _onCompleted;
	private readonly Action<long, Exception> _onFaulted;
	private readonly Action<long, Action> _onFetching; // called when new data is not completed
	private readonly Action<long> _onNewDataEmpty;
	private readonly object _newDataLock = new();
	private Task<ExternalData>? _currentData;

	public ExternalDataTaskMonitor(Action<long> onNewDataNull,
		Action<long, Action> onFetching,
		Action<long, ExternalData> onCompleted,
		Action<long> onCancelled,
		Action<long, Exception> onFaulted)
	{
		_onNewDataEmpty = onNewDataNull;
		_onFetching = onFetching;
		_onCompleted = onCompleted;
		_onCancelled = onCancelled;
		_onFaulted = onFaulted;
	}

	private async Task MonitorTaskAsyncSafe(long id, Task<ExternalData> task)
	{
		try
		{
			await task;
		}
		catch
		{
			// handled by OnCompleted via task state
		}
		finally
		{
			lock (_newDataLock)
			{
				// Running under the same lock as the assignment in OnNewTask keeps the
				// current-task check consistent with a concurrent replacement.
				OnCompleted(id, task);
			}
		}
	}

	private void OnCompleted(long id, Task<ExternalData> task)
	{
		// A task superseded by a later OnNewTask call no longer matches and is ignored, so only
		// the latest fetch reports.
		if (!ReferenceEquals(_currentData, task)) return;

		if (task.IsCanceled)
		{
			_onCancelled(id);
			return;
		}

		if (task.Exception is { } ex)
		{
			// The AggregateException is unwrapped to its first inner exception when there is one.
			_onFaulted(id, ex.InnerException ?? ex);
			return;
		}

		_onCompleted(id, task.Result);
	}

	public Task OnNewTask(long id, Task<ExternalData>? newData, Action cancel)
	{
		lock (_newDataLock)
		{
			_currentData = newData;
		}

		if (_currentData is null)
		{
			_onNewDataEmpty(id);
			return Task.CompletedTask;
		}

		// An already completed task skips the fetching signal and goes straight to its outcome
		// callback.
		if (!_currentData.IsCompleted)
			_onFetching(id, cancel);

		return MonitorTaskAsyncSafe(id, _currentData);
	}
}
