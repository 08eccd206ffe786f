namespace Dratanor.Foundation
{
    public static partial class IEnumerableExtensions
    {
        /// <summary>
        /// The only item of the sequence, or default when it holds none or more than one.
        /// </summary>
        public static T ExclusiveOrDefault<T>(this IEnumerable<T> source)
        {
            using var enumerator = source.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                return default;
            }

            var item = enumerator.Current;
            return enumerator.MoveNext() ? default : item;
        }

        public static T ExclusiveOrDefault<T>(this IEnumerable<T> source, Func<T, bool> predicate) =>
            source.Where(predicate).ExclusiveOrDefault();

        /// <summary>
        /// Runs of consecutive indices in their order: [1, 3, 4, 5, 7] gives (1, 1), (3, 3), (7, 1).
        /// </summary>
        public static IEnumerable<IndexGroup> GroupIndices(this IEnumerable<int> source)
        {
            int? position = null;
            var count = 0;
            foreach (var index in source)
            {
                if (position.HasValue && index == position.Value + count)
                {
                    count++;
                    continue;
                }

                if (position.HasValue)
                {
                    yield return new IndexGroup(position.Value, count);
                }

                position = index;
                count = 1;
            }

            if (position.HasValue)
            {
                yield return new IndexGroup(position.Value, count);
            }
        }

        /// <summary>
        /// The values of the Maybes that hold one, in their order.
        /// </summary>
        public static IEnumerable<T> NonEmpty<T>(this IEnumerable<Maybe<T>> source) where T : class =>
            source.Where(item => item.HasValue).Select(item => item.Value);
    }
}
