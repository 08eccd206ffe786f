using System.Collections;
using System.Reactive.Linq;

namespace Dratanor.Foundation
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Runs the source at most once: items are read from it as they are first asked for and
        /// every later enumeration replays them.
        /// </summary>
        public static IEnumerable<T> Memoize<T>(this IEnumerable<T> source) => new MemoizedEnumerable<T>(source);

        /// <summary>
        /// Leaves out the null items and keeps the others in their order.
        /// </summary>
        public static IEnumerable<T> ExceptNulls<T>(this IEnumerable<T> source) where T : class =>
            source.Where(item => item != null);

        public static IEnumerable<T> ExceptNulls<T>(this IEnumerable<T?> source) where T : struct =>
            source.Where(item => item.HasValue).Select(item => item.Value);

        public static IObservable<T> ExceptNulls<T>(this IObservable<T> source) where T : class =>
            source.Where(item => item != null);

        private sealed class MemoizedEnumerable<T> : IEnumerable<T>
        {
            private readonly List<T> _cache = new List<T>();
            private IEnumerator<T> _source;

            public MemoizedEnumerable(IEnumerable<T> source)
            {
                _source = source.GetEnumerator();
            }

            public IEnumerator<T> GetEnumerator()
            {
                for (var index = 0; ; index++)
                {
                    T item;
                    lock (_cache)
                    {
                        if (index >= _cache.Count)
                        {
                            if (_source == null || !_source.MoveNext())
                            {
                                _source?.Dispose();
                                _source = null;
                                yield break;
                            }

                            _cache.Add(_source.Current);
                        }

                        item = _cache[index];
                    }

                    yield return item;
                }
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
