/*
 * Carries the custom layout an event is about; the constructor rejects null, so handlers can read
 * CustomLayout without a null check.
 */
using System;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation.EventArguments
{
    public sealed class CustomLayoutEventArgs : EventArgs
    {
        public CustomLayoutEventArgs(ICustomLayout customLayout)
        {
            CustomLayout = customLayout ?? throw new ArgumentNullException(nameof(customLayout));
        }

        public ICustomLayout CustomLayout { get; }
    }
}
