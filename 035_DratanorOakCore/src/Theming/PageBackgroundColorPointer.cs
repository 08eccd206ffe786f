/*
 * Defines a stateless external color pointer: all PageBackgroundColorPointer values are equal,
 * other pointer types never are, and the serializer registers no members.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming;

public readonly struct PageBackgroundColorPointer : IExternalColorPointer
{
    public bool Equals(IColorPointer other)
    {
        if (other is PageBackgroundColorPointer pointer)
        {
            return Equals(pointer);
        }

        return false;
    }

    public bool Equals(PageBackgroundColorPointer other)
    {
        return true;
    }

    /// <summary>
    /// Routes through the typed overload, so the object, interface and operator forms all give the
    /// same answer.
    /// </summary>
    public override bool Equals(object other)
    {
        if (other is PageBackgroundColorPointer pointer)
        {
            return Equals(pointer);
        }

        return false;
    }

    /// <summary>
    /// Any constant keeps the hash consistent with equality, since every instance is equal.
    /// </summary>
    public override int GetHashCode()
    {
        return 1;
    }

    public static bool operator ==(PageBackgroundColorPointer left, PageBackgroundColorPointer right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(PageBackgroundColorPointer left, PageBackgroundColorPointer right)
    {
        return !(left == right);
    }

    public sealed class Serializer : CompositeSerializer<PageBackgroundColorPointer>
    {
        protected override void Configure()
        {
        }
    }
}
