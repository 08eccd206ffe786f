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
        /// The values of the Maybes that hold one, in their order.
        /// </summary>
        public static IEnumerable<T> NonEmpty<T>(this IEnumerable<Maybe<T>> source) where T : class =>
            source.Where(item => item.HasValue).Select(item => item.Value);
    }
}
