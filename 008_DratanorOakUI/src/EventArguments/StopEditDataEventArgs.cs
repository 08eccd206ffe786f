using System;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Tells that a edit of a table cell ends.
    /// </summary>
    public sealed class StopEditDataEventArgs : EventArgs
    {
        public StopEditDataEventArgs(TableCell cell)
        {
            Cell = cell;
        }

        public TableCell Cell { get; }
    }
}
