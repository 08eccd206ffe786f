/*
 * Defines a stateless local color pointer whose instances are all equal to each other and to
 * nothing else, with a serializer that registers no members.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming;

public readonly struct NoneColorPointer : ILocalColorPointer
{
    /// <summary>
    /// Matches only another NoneColorPointer; any other pointer type, including other stateless
    /// ones, gives false.
    /// </summary>
    public bool Equals(IColorPointer other)
    {
        if (other is NoneColorPointer pointer)
        {
            return Equals(pointer);
        }

        return false;
    }

    public bool Equals(NoneColorPointer other)
    {
        return true;
    }

    public override bool Equals(object other)
    {
        if (other is NoneColorPointer pointer)
        {
            return Equals(pointer);
        }

        return false;
    }

    /// <summary>
    /// Constant because all instances are equal.
    /// </summary>
    public override int GetHashCode()
    {
        return -1;
    }

    public static bool operator ==(NoneColorPointer left, NoneColorPointer right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(NoneColorPointer left, NoneColorPointer right)
    {
        return !(left == right);
    }

    public sealed class Serializer : CompositeSerializer<NoneColorPointer>
    {
        /// <summary>
        /// There is nothing to register, since the struct has no fields.
        /// </summary>
        protected override void Configure()
        {
        }
    }
}
