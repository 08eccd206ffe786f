/*
 * Treats strings as equal by content and every other object by identity. Non-strings are hashed
 * with RuntimeHelpers.GetHashCode, so any overridden Equals and GetHashCode are bypassed. One
 * shared instance is exposed as Default.
 */
using System.Runtime.CompilerServices;

namespace Dratanor.Serialization.References;

internal sealed class ReferenceComparer : IEqualityComparer<object>
{
    public static readonly ReferenceComparer Default = new();

    private ReferenceComparer()
    {
    }

    bool IEqualityComparer<object>.Equals(object? x, object? y)
    {
        if (x is string xAsString)
        {
            if (y is string yAsString)
            {
                return xAsString.Equals(yAsString);
            }
        }

        return x == y;
    }

    int IEqualityComparer<object>.GetHashCode(object obj)
    {
        if (obj is string asString)
        {
            return asString.GetHashCode();
        }

        return RuntimeHelpers.GetHashCode(obj);
    }
}
