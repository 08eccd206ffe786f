using System;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.UI.EventArguments
{
    /// <summary>
    /// Tells that a edit of a table cell starts.
    /// </summary>
    public sealed class StartEditDataEventArgs : EventArgs
    {
        public StartEditDataEventArgs(TableCell cell)
        {
            Cell = cell;
        }

        public TableCell Cell { get; }
    }
}
