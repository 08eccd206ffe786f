/*
 * Checks how DataConnectionStateGroupedResult merges several IDataConnectionStateResult members
 * into one result. The tests cover which state the group reports, that Cancel reaches every member
 * including those inside nested groups, and that exceptions and per-state counts are gathered from
 * nested members. A counting stub is used in place of a real connection.
 */
using Dratanor.Oak.Core.DataServiceManagement;
using Xunit;

namespace Dratanor.Tests.OakCore.Data;

public sealed class DataConnectionStateTests
{
    /// <summary>
    /// The stub's state and its optional single exception are fixed at construction. Cancelled
    /// counts calls to Cancel, so a test can check that each connection was cancelled exactly once.
    /// </summary>
    private sealed class Connection(DataConnectionState state, Exception error = null) : IDataConnectionStateResult
    {
        public int Cancelled { get; private set; }
        public DataConnectionState DataConnectionState { get; } = state;
        public IEnumerable<Exception> Exceptions => error is null ? [] : [error];
        public void Cancel() => Cancelled++;
    }

    /// <summary>
    /// Each row pairs two states with the state the group must report. IsFetching outranks Faulted,
    /// and Faulted outranks UpToDate. Cancelled loses to both NewDataAvailable and UpToDate.
    /// </summary>
    [Theory]
    [InlineData("Faulted", "IsFetching", "IsFetching")]
    [InlineData("UpToDate", "Faulted", "Faulted")]
    [InlineData("Cancelled", "Cancelled", "Cancelled")]
    [InlineData("Cancelled", "NewDataAvailable", "NewDataAvailable")]
    [InlineData("Cancelled", "UpToDate", "UpToDate")]
    public void A_group_reports_the_most_pressing_state_of_its_connections(string first, string second, string expected)
    {
        var group = DataConnectionStateGroupedResult.From([new Connection(Enum.Parse<DataConnectionState>(first)), new Connection(Enum.Parse<DataConnectionState>(second))]);

        Assert.Equal(Enum.Parse<DataConnectionState>(expected), group.DataConnectionState);
    }

    [Fact]
    public void Cancelling_a_group_cancels_every_connection_and_empty_subgroups_add_nothing()
    {
        var fetching = new Connection(DataConnectionState.IsFetching);
        var faulted = new Connection(DataConnectionState.Faulted, new InvalidOperationException("read failed"));
        var empty = DataConnectionStateGroupedResult.From([]);
        var inner = DataConnectionStateGroupedResult.From([faulted]);

        // The faulted connection sits one level down inside inner, so the assertions below show
        // that Cancel, Exceptions and CountInState descend into subgroups while the empty group
        // contributes nothing.
        var group = DataConnectionStateGroupedResult.From(new IDataConnectionStateResult[] { fetching, inner, empty });
        group.Cancel();

        Assert.True(empty.IsEmpty);
        Assert.Equal(1, fetching.Cancelled);
        Assert.Equal(1, faulted.Cancelled);
        Assert.Equal("read failed", Assert.Single(group.Exceptions).Message);
        Assert.Equal(1, group.CountInState(DataConnectionState.Faulted));
        // IsFetching wins over the nested Faulted member, in line with the precedence in the
        // theory above.
        Assert.Equal(DataConnectionState.IsFetching, group.DataConnectionState);
    }
}
