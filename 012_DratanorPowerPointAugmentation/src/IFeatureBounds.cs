/*
 * Declares a float position and size, all four settable, and two events, Moved and SizeChanged,
 * that carry the bounds object itself as their data.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureBounds
    {
        float Height { get; set; }
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }

        IEvent<IFeatureBounds, DataEventArgs<IFeatureBounds>> Moved { get; }
        IEvent<IFeatureBounds, DataEventArgs<IFeatureBounds>> SizeChanged { get; }
    }
}
