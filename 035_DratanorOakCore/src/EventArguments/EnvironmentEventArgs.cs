/*
 * Event data carrying a single flag, ForceClose, fixed at construction.
 */
using System;

namespace Dratanor.Oak.Core.EventArguments
{
    public class EnvironmentEventArgs : EventArgs
    {
        public EnvironmentEventArgs(bool forceClose)
        {
            ForceClose = forceClose;
        }

        public bool ForceClose { get; }
    }
}
