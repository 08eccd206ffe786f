/*
 * Declares a settable integer z-order position and a ShapeZOrderChanged event that carries the
 * object itself as its data.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureZOrder
    {
        int ZOrderPosition { get; set; }

        IEvent<IFeatureZOrder, DataEventArgs<IFeatureZOrder>> ShapeZOrderChanged { get; }
    }
}
