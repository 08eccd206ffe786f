/*
 * Immutable request listing the connected trackers to check for newly available data; the array is
 * stored as given.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class UpdateDataForTrackersCommand
    {
        public UpdateDataForTrackersCommand(ImmutableArray<IConnectedDataServiceTracker> trackers)
        {
            Trackers = trackers;
        }

        public ImmutableArray<IConnectedDataServiceTracker> Trackers { get; }
    }
}
