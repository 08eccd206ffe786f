/*
 * Holds composition items as an immutable array.
 */
using System.Collections.Immutable;

namespace Dratanor.PowerPoint.Augmentation.Synchronization
{
    internal interface ICompositionItemCollection
    {
        ImmutableArray<ICompositionItem> CompositionItems { get; }
    }
}
