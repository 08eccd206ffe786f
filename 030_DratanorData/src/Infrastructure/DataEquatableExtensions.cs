/*
 * Compares two possibly null references by data: the same reference or both null count as equal,
 * exactly one null as unequal, and otherwise the left value's IsDataEqual decides.
 */
using Dratanor.Foundation;

namespace Dratanor.Data.Infrastructure;

public static class DataEquatableExtensions
{
    public static bool IsNullableDataEqual<T>(this T? left, T? right) where T : class, IDataEquatable<T>
    {
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        return left switch
        {
            null when right is null => true,
            null => false,
            _ when right is null => false,
            _ => left.IsDataEqual(right)
        };
    }
}
