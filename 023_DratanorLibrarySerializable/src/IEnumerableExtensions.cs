/*
 * Turns sequence lookups over reference types into Maybe results. Each method runs an or-default
 * lookup, maps a null result to Maybe.Empty, and otherwise wraps the element through Maybe's
 * implicit conversion. A matching element that is itself null also yields Empty.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;

namespace Dratanor.Foundation
{
    public static partial class IEnumerableExtensions
    {
        public static Maybe<TSource> MaybeExclusive<TSource>(this IEnumerable<TSource> source)
            where TSource : class
        {
            // ExclusiveOrDefault comes from Dratanor.Library.Extensions; whatever it returns, a
            // null result maps to Empty.
            var result = source.ExclusiveOrDefault();
            return result == null ? Maybe<TSource>.Empty : result;
        }

        public static Maybe<TSource> MaybeExclusive<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
            where TSource : class
        {
            var result = source.ExclusiveOrDefault(predicate);
            return result == null ? Maybe<TSource>.Empty : result;
        }

        public static Maybe<TSource> MaybeFirst<TSource>(this IEnumerable<TSource> source)
            where TSource : class
        {
            // On an empty sequence FirstOrDefault gives null, so [] yields Empty; for [a, b] the
            // result wraps a.
            var result = source.FirstOrDefault();
            return result == null ? Maybe<TSource>.Empty : result;
        }

        public static Maybe<TSource> MaybeFirst<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
            where TSource : class
        {
            var result = source.FirstOrDefault(predicate);
            return result == null ? Maybe<TSource>.Empty : result;
        }

        public static Maybe<TSource> MaybeSingle<TSource>(this IEnumerable<TSource> source)
            where TSource : class
        {
            // SingleOrDefault throws InvalidOperationException when the sequence holds more than
            // one element, so [a, b] fails rather than returning Empty; [] yields Empty.
            var result = source.SingleOrDefault();
            return result == null ? Maybe<TSource>.Empty : result;
        }

        public static Maybe<TSource> MaybeSingle<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
            where TSource : class
        {
            // With a predicate only matches count: two matches throw, while one match among many
            // elements is wrapped.
            var result = source.SingleOrDefault(predicate);
            return result == null ? Maybe<TSource>.Empty : result;
        }
    }
}
