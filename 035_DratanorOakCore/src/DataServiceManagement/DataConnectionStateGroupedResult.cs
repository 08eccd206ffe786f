/*
 * Combines several connection state results into one, recomputing the combined state, counts and
 * exceptions from its children on each access.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DataServiceManagement;

public sealed partial record DataConnectionStateGroupedResult : IDataConnectionStateResult
{
	public DataConnectionState DataConnectionState => GetGroupState(_results.Select(x => x.DataConnectionState));

	private readonly ImmutableArray<IDataConnectionStateResult> _results;

	private DataConnectionStateGroupedResult(ImmutableArray<IDataConnectionStateResult> results)
	{
		_results = results;
	}

	/// <inheritdoc/>
	public int CountInState(DataConnectionState state) => _results.Where(x => x.DataConnectionState == state).Count();

	public IEnumerable<Exception> Exceptions => _results.SelectMany(x => x.Exceptions);

	public bool IsEmpty => _results.IsEmpty;

	public void Cancel()
	{
		foreach (var result in _results)
			result.Cancel();
	}

	/// <summary>
	/// Priority order: any fetching wins, then any faulted, then all cancelled, then any new data,
	/// else up to date; e.g. {UpToDate, Cancelled, NewDataAvailable} gives NewDataAvailable, and an
	/// empty list gives Cancelled because All is true on no elements.
	/// </summary>
	private static DataConnectionState GetGroupState(IEnumerable<DataConnectionState> states)
	{
		bool hasState(DataConnectionState targetState) => states.Any(x => x == targetState);

		if (hasState(DataConnectionState.IsFetching)) return DataConnectionState.IsFetching;
		if (hasState(DataConnectionState.Faulted)) return DataConnectionState.Faulted;
		if (states.All(x => x == DataConnectionState.Cancelled)) return DataConnectionState.Cancelled;
		if (hasState(DataConnectionState.NewDataAvailable)) return DataConnectionState.NewDataAvailable;
		return DataConnectionState.UpToDate;
	}

	public static DataConnectionStateGroupedResult From(IEnumerable<IDataConnectionStateResult> results)
	{
		// Empty nested groups are dropped, since an empty group reports Cancelled and would skew
		// the parent's state.
		return new DataConnectionStateGroupedResult(results
			.Where(x => x is not DataConnectionStateGroupedResult { IsEmpty: true })
			.ToImmutableArray());
	}
}
