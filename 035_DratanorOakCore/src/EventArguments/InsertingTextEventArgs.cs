/*
 * Event data naming the flow run being inserted, with a settable Handled flag that a handler can
 * use to mark the insertion as dealt with.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.EventArguments;

public class InsertingTextEventArgs : EventArgs
{
    #region Interface

    #region Constructors

    public InsertingTextEventArgs(FlowRun run)
    {
        Run = run;
    }

    #endregion

    #region Properties

    public bool Handled { set; get; }

    public  FlowRun Run { get; }

    #endregion

    #endregion
}
