/*
 * Declares a settable float rotation and a RotationChanged event that carries the rotated object
 * as its data.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureRotation
    {
        float Rotation { get; set; }

        IEvent<IFeatureRotation, DataEventArgs<IFeatureRotation>> RotationChanged { get; }
    }
}
