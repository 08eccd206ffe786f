/*
 * Builds FunctionalList values from spans, arrays, immutable arrays, builders and any sequence.
 * Every empty input, and a default immutable array, yields the shared Empty instance, so a newly
 * constructed list always wraps a non-empty array.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;

namespace Dratanor.Foundation
{
    public static class FunctionalList
    {
        /// <summary>
        /// Collection expressions such as <c>[a, b]</c> build through this overload.
        /// </summary>
        [OverloadResolutionPriority(1)]
        public static FunctionalList<T> Create<T>(ReadOnlySpan<T> items) =>
            items.IsEmpty ? FunctionalList<T>.Empty : new FunctionalList<T>(ImmutableArray.Create(items));

        /// <summary>
        /// A null array becomes an empty span and so returns Empty.
        /// </summary>
        public static FunctionalList<T> Create<T>(params T[] items) => Create(new ReadOnlySpan<T>(items));

        public static FunctionalList<T> Create<T>(ImmutableArray<T> items) =>
            items.IsDefaultOrEmpty ? FunctionalList<T>.Empty : new FunctionalList<T>(items);

        /// <summary>
        /// The sequence is copied into an immutable array first.
        /// </summary>
        public static FunctionalList<T> ToFunctionalList<T>(this IEnumerable<T> items) => Create(items.ToImmutableArray());

        public static FunctionalList<T> ToFunctionalList<T>(this ImmutableArray<T> items) => Create(items);

        public static FunctionalList<T> ToFunctionalList<T>(this ImmutableArray<T>.Builder builder) => Create(builder.ToImmutable());
    }
}
