/*
 * Compares Maybe values: two empty values are equal, an empty and a filled value are not, and two
 * filled values compare by content, strings with == (ordinal) and other types through their
 * IsDataEqual.
 */
using Dratanor.Foundation;

namespace Dratanor.Data.Infrastructure;

public static class MaybeExtensions
{
    public static bool IsDataEqual(this Maybe<string> source, Maybe<string> other)
    {
        if (source.HasValue != other.HasValue)
        {
            return false;
        }

        if (source.HasValue && source.Value != other.Value)
        {
            return false;
        }

        return true;
    }

    public static bool IsDataEqual<T>(this Maybe<T> source, Maybe<T> other) where T : class, IDataEquatable<T>
    {
        if (source.HasValue != other.HasValue)
        {
            return false;
        }

        if (source.HasValue && !source.Value.IsDataEqual(other.Value))
        {
            return false;
        }

        return true;
    }
}
