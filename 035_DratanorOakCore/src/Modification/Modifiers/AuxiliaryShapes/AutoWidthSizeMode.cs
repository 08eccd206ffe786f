/*
 * A memberless record marking the auto-width size mode; all instances are equal.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

public sealed record AutoWidthSizeMode : IAuxiliaryShapeSizeMode
{
    /// <summary>
    /// Each access creates a new object, but record equality still treats the copies as equal.
    /// </summary>
    public static AutoWidthSizeMode Instance => new();

    public sealed class Serializer : CompositeSerializer<AutoWidthSizeMode>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
