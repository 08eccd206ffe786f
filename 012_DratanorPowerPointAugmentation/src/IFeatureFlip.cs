/*
 * Declares read-only horizontal and vertical flip flags, and a FlipChanged event that carries the
 * flipped object itself as its data.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureFlip
    {
        bool HorizontalFlip { get; }
        bool VerticalFlip { get; }

        IEvent<IFeatureFlip, DataEventArgs<IFeatureFlip>> FlipChanged { get; }
    }
}
