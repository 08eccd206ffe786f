/*
 * Read-only slide width and height, with a plain SizeChanged event after which handlers reread
 * both values.
 */
using System;
using Dratanor.Events;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IPageSetup
    {
        float SlideHeight { get; }
        float SlideWidth { get; }
        IEvent<IPageSetup, EventArgs> SizeChanged { get; }
    }
}
