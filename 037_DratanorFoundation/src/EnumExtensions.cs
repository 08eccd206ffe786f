using System.Collections;
using System.Reactive.Linq;

namespace Dratanor.Foundation
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Leaves out the null items and keeps the others in their order.
        /// </summary>
        public static IEnumerable<T> ExceptNulls<T>(this IEnumerable<T> source) where T : class =>
            source.Where(item => item != null);

        public static IEnumerable<T> ExceptNulls<T>(this IEnumerable<T?> source) where T : struct =>
            source.Where(item => item.HasValue).Select(item => item.Value);

        public static IObservable<T> ExceptNulls<T>(this IObservable<T> source) where T : class =>
            source.Where(item => item != null);
    }
}
