/*
 * Event data carrying an ISelectionBounds. The constructor is internal, so only this assembly
 * creates instances.
 */
using System;

using Dratanor.Oak.Core.TableSelectionSystem;

namespace Dratanor.Oak.Core.EventArguments
{
    public sealed class BoundsEventArg : EventArgs
    {
        internal BoundsEventArg(ISelectionBounds bounds)
        {
            Bounds = bounds;
        }

        public ISelectionBounds Bounds { get; }
    }
}
