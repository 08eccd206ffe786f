/*
 * Passes the label edit operation that is starting to handlers, exposed unchanged through a
 * read-only property.
 */
using System;
using Dratanor.Oak.UI.Behaviors;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Tells that a label edit starts.
    /// </summary>
    public sealed class StartLabelEditEventArgs : EventArgs
    {
        public StartLabelEditEventArgs(ILabelEditOperation labelEditOperation)
        {
            LabelEditOperation = labelEditOperation;
        }

        public ILabelEditOperation LabelEditOperation { get; }
    }
}
