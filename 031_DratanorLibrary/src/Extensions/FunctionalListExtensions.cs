/*
 * Adds LINQ-style filtering, ordering, de-duplication and lookup to FunctionalList. Each method
 * turns the list into a sequence, runs the matching System.Linq operator and, except
 * FirstOrDefault, converts the result into a new FunctionalList. FirstOrDefault returns a single
 * element, or the type's default when nothing matches.
 */
using System;
using System.Linq;

using Dratanor.Foundation;

namespace Dratanor.Library.Extensions {
    public static class FunctionalListExtensions {
        public static FunctionalList<TSource> DistinctBy<TSource, TKey> (this FunctionalList<TSource> source, Func<TSource, TKey> keySelector) {
            return source.ToEnumerable().DistinctBy(keySelector).ToFunctionalList();
        }

        public static FunctionalList<T> Distinct<T> (this FunctionalList<T> source) {
            return source.ToEnumerable().Distinct().ToFunctionalList();
        }

        public static TSource FirstOrDefault<TSource> (this FunctionalList<TSource> source, Func<TSource, bool> predicate) {
            return source.ToEnumerable().FirstOrDefault(predicate);
        }

        /// <summary>
        /// Enumerable.OrderBy is a stable sort, so elements with equal keys keep their original
        /// relative order.
        /// </summary>
        public static FunctionalList<TSource> OrderBy<TSource, TKey> (this FunctionalList<TSource> source, Func<TSource, TKey> keySelector) {
            return source.ToEnumerable().OrderBy(keySelector).ToFunctionalList();
        }

        public static FunctionalList<TSource> Where<TSource> (this FunctionalList<TSource> source, Func<TSource, bool> filter) {
            return source.ToEnumerable().Where(filter).ToFunctionalList();
        }
    }
}
