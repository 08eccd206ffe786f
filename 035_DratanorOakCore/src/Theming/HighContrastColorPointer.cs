/*
 * Defines a stateless calculated color pointer in which every instance equals every other, with a
 * serializer that registers no members.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming;

public readonly struct HighContrastColorPointer : ICalculatedColorPointer
{
    public bool Equals(HighContrastColorPointer other)
    {
        return true;
    }

    public bool Equals(IColorPointer other)
    {
        return other is HighContrastColorPointer;
    }

    public override bool Equals(object other)
    {
        return other is HighContrastColorPointer;
    }

    /// <summary>
    /// A fixed value for every instance, because equality ignores state, so equal pointers always
    /// share a hash code.
    /// </summary>
    public override int GetHashCode()
    {
        return 123454321;
    }

    public static bool operator ==(HighContrastColorPointer left, HighContrastColorPointer right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(HighContrastColorPointer left, HighContrastColorPointer right)
    {
        return !(left == right);
    }

    public sealed class Serializer : CompositeSerializer<HighContrastColorPointer>
    {
        /// <summary>
        /// There are no members to register, since the struct holds no data.
        /// </summary>
        protected override void Configure()
        {
        }
    }
}
