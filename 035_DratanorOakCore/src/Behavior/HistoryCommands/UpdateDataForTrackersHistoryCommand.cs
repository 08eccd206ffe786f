/*
 * Read-only request to refresh the data services behind the given connected trackers, holding the
 * array exactly as passed.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class UpdateDataForTrackersHistoryCommand
    {
        public UpdateDataForTrackersHistoryCommand(ImmutableArray<IConnectedDataServiceTracker> trackers)
        {
            Trackers = trackers;
        }

        public ImmutableArray<IConnectedDataServiceTracker> Trackers { get; }
    }
}
