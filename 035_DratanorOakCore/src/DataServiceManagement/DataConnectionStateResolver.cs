/*
 * Turns the lifecycle callbacks of an external data task into connection state results for the
 * connected data service result currently being tracked. Each OnNewResult replaces the tracked
 * result, advances a sequence id and hands the task to the monitor. Every callback checks its id
 * against the latest one, so events from a superseded task are dropped. Results go through a plain
 * subject, so subscribers see only changes raised after they subscribe.
 */
using System;
using System.Reactive.Subjects;

namespace Dratanor.Oak.Core.DataServiceManagement;

using System.Reactive.Linq;

using Dratanor.Data.Infrastructure;

public sealed class DataConnectionStateResolver
{
    private readonly ExternalDataTaskMonitor _dataTaskMonitor;
    private readonly Subject<DataConnectionStateResult> _onDataConnectionStateChanged;

    /// <summary>
    /// Starts at 0 and is incremented before each task is handed over, so the ids passed to the
    /// monitor start at 1.
    /// </summary>
    private long _currentNewDataId;
    private IConnectedDataServiceResult? _currentResult;

    public DataConnectionStateResolver()
    {
        _onDataConnectionStateChanged = new Subject<DataConnectionStateResult>();
        _dataTaskMonitor = new ExternalDataTaskMonitor(
            OnNewDataEmpty,
            OnFetching,
            OnCompleted,
            OnCancelled,
            OnFaulted);
    }

    private static bool IsDataEqual(ExternalData first, ExternalData second)
    {
        return first.IsDataEqual(second);
    }

    private static bool IsDataNewer(ExternalData data, ExternalData other)
    {
        return data.Timestamp > other.Timestamp;
    }

    /// <summary>
    /// Data counts as new only when it differs from the data already held and its timestamp is
    /// strictly later. Different data with an equal or older timestamp is reported as up to date.
    /// </summary>
    private static bool IsNewDataAvailable(IConnectedDataServiceResult currentResult, ExternalData newData)
    {
        ExternalData oldData = currentResult.ConnectedDataService.GetExternalData();

        return !IsDataEqual(oldData, newData) && IsDataNewer(newData, oldData);
    }

    private void OnCancelled(long id)
    {
        if (_currentResult is null)
        {
            return;
        }

        if (_currentNewDataId != id)
        {
            return;
        }

        _onDataConnectionStateChanged.OnNext(DataConnectionStateResult.FromCancelled(_currentResult.DataService.Key));
    }

    private void OnCompleted(long id, ExternalData newData)
    {
        if (_currentResult is null)
        {
            return;
        }

        if (id != _currentNewDataId)
        {
            return;
        }

        var result = IsNewDataAvailable(_currentResult, newData)
            ? DataConnectionStateResult.FromNewDataAvailable(_currentResult.DataService.Key, newData)
            : DataConnectionStateResult.FromUpToDate(_currentResult.DataService.Key, newData);

        OnDataStateChanged(result);
    }

    private void OnDataStateChanged(DataConnectionStateResult value)
    {
        _onDataConnectionStateChanged.OnNext(value);
    }

    private void OnFaulted(long id, Exception ex)
    {
        if (_currentResult is null)
        {
            return;
        }

        if (id != _currentNewDataId)
        {
            return;
        }

        DataConnectionStateResult result = DataConnectionStateResult.FromFaulted(_currentResult.DataService.Key, ex);

        OnDataStateChanged(result);
    }

    private void OnFetching(long id, Action cancel)
    {
        if (_currentResult is null)
        {
            return;
        }

        if (id != _currentNewDataId)
        {
            return;
        }

        DataConnectionStateResult result = DataConnectionStateResult.FromIsFetching(_currentResult.DataService.Key, cancel);

        OnDataStateChanged(result);
    }

    private void OnNewDataEmpty(long id)
    {
        if (_currentResult is null)
        {
            return;
        }

        if (id != _currentNewDataId)
        {
            return;
        }

        // A task that produced no data reports the service as up to date, using the external data
        // it already holds.
        DataConnectionStateResult result = DataConnectionStateResult.FromUpToDate(_currentResult.DataService.Key, _currentResult.ConnectedDataService.GetExternalData());

        OnDataStateChanged(result);
    }

    public IObservable<DataConnectionStateResult> OnDataConnectionStateChanged()
    {
        return _onDataConnectionStateChanged.AsObservable();
    }

    public void OnNewResult(IConnectedDataServiceResult connectedDataServiceResult)
    {
        // The result is stored and the id advanced before the monitor receives the task, so any
        // callback raised during OnNewTask already matches the current id and result.
        _currentResult = connectedDataServiceResult;
        _currentNewDataId++;

        _dataTaskMonitor.OnNewTask(
            _currentNewDataId,
            _currentResult.NewData,
            _currentResult.Cancel);
    }
}
