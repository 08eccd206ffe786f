/*
 * State of a connection fetch: fetching, faulted, cancelled, new data available or up to date.
 */
namespace Dratanor.Oak.Core.DataServiceManagement
{
    public enum DataConnectionState
    {
        IsFetching,
        Faulted,
        Cancelled,
        NewDataAvailable,
        UpToDate,
    }
}
