/*
 * Immutable message that hands a connected data service tracker to its handler; the constructor
 * throws ArgumentNullException when the tracker is null.
 */
using System;
using Dratanor.Oak.Core.Tracking;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public sealed class CheckoutDataServiceCommand
    {
        public CheckoutDataServiceCommand(IConnectedDataServiceTracker tracker)
        {
            Tracker = tracker ?? throw new ArgumentNullException(nameof(tracker));
        }

        public IConnectedDataServiceTracker Tracker { get; }
    }
}
