/*
 * Carries the replacement shape for a shape-change event; only code in this assembly can construct
 * it, and a null shape is rejected.
 */
using System;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation.EventArguments
{
    public class ShapeChangedEventArgs : EventArgs
    {
        internal ShapeChangedEventArgs(IShape newShape)
        {
            NewShape = newShape ?? throw new ArgumentNullException(nameof(newShape));
        }

        public IShape NewShape { get; }
    }
}
