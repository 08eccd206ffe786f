/*
 * Immutable request naming the connected trackers whose data should be fetched; the array is
 * stored as given.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class FetchDataForTrackersCommand
    {
        public FetchDataForTrackersCommand(ImmutableArray<IConnectedDataServiceTracker> trackers)
        {
            Trackers = trackers;
        }

        public ImmutableArray<IConnectedDataServiceTracker> Trackers { get; }
    }
}
