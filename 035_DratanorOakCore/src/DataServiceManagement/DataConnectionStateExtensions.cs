/*
 * Collapses many connection states into one by priority: fetching wins over faulted, then all
 * cancelled, then new data available, and otherwise up to date.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.DataServiceManagement;

public static class DataConnectionStateExtensions
{
    public static DataConnectionState MergeStates(this IEnumerable<DataConnectionState> statesEnumerable)
    {
        DataConnectionState[] states = statesEnumerable.ToArray();

        if (states.Any(x => x == DataConnectionState.IsFetching))
        {
            return DataConnectionState.IsFetching;
        }

        if (states.Any(x => x == DataConnectionState.Faulted))
        {
            return DataConnectionState.Faulted;
        }

        // All is true for an empty sequence, so no states yields Cancelled; a single cancelled
        // state among up-to-date states yields UpToDate.
        if (states.All(x => x == DataConnectionState.Cancelled))
        {
            return DataConnectionState.Cancelled;
        }

        if (states.Any(x => x == DataConnectionState.NewDataAvailable))
        {
            return DataConnectionState.NewDataAvailable;
        }

        return DataConnectionState.UpToDate;
    }
}
