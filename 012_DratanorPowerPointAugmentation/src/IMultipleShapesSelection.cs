/*
 * A selection of several shapes on one slide, exposed as an immutable array.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IMultipleShapesSelection : ISelection, ISingleSlideSelection
    {
        ImmutableArray<IObject> Shapes { get; }
    }
}
