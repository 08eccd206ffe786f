/*
 * Event data for the end of a label edit. The constructor stores the given edit operation as it
 * is, null included.
 */
using System;
using Dratanor.Oak.UI.Behaviors;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Tells that a label edit ends.
    /// </summary>
    public sealed class StopLabelEditEventArgs : EventArgs
    {
        public StopLabelEditEventArgs(ILabelEditOperation labelEditOperation)
        {
            LabelEditOperation = labelEditOperation;
        }

        public ILabelEditOperation LabelEditOperation { get; }
    }
}
