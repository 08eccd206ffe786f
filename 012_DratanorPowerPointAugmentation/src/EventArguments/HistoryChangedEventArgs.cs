/*
 * Carries the two history point ids of a history change, the one before and the one after, stored
 * as given with no validation.
 */
using System;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation.EventArguments
{
    public class HistoryChangedEventArgs : EventArgs
    {
        public HistoryChangedEventArgs(int oldHistoryPointId, int newHistoryPointId)
        {
            OldHistoryPointId = oldHistoryPointId;
            NewHistoryPointId = newHistoryPointId;
        }

        public int NewHistoryPointId { get; }

        public int OldHistoryPointId { get; }
    }
}
