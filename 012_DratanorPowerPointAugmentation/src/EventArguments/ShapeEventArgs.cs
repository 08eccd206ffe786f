/*
 * Carries the object an event refers to, typed as IObject rather than as a shape; null is rejected
 * at construction.
 */
using System;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation.EventArguments
{
    public sealed class ShapeEventArgs : EventArgs
    {
        public ShapeEventArgs(IObject shape)
        {
            Shape = shape ?? throw new ArgumentNullException(nameof(shape));
        }

        public IObject Shape { get; }
    }
}
