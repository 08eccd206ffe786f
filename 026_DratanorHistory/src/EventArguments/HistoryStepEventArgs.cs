/*
 * Event data carrying the step just appended to a history stack.
 */
using System;

namespace Dratanor.History.EventArguments;

public class HistoryStepEventArgs : EventArgs
{
    public HistoryStepEventArgs(HistoryStep step)
    {
        Step = step;
    }

    public HistoryStep Step { get; }
}
