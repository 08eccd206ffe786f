/*
 * Carries the slide master an event concerns; the constructor throws on null, so the property is
 * never null after construction.
 */
using System;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation.EventArguments
{
    public sealed class SlideMasterEventArgs : EventArgs
    {
        public SlideMasterEventArgs(ISlideMaster slideMaster)
        {
            SlideMaster = slideMaster ?? throw new ArgumentNullException(nameof(slideMaster));
        }

        public ISlideMaster SlideMaster { get; }
    }
}
