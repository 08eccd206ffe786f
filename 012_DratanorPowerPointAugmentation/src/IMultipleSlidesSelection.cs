/*
 * A selection of several slides, exposed as an immutable array.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IMultipleSlidesSelection : ISelection
    {
        ImmutableArray<ISlide> Slides { get; }
    }
}
