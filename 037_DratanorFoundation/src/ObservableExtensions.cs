using System.Reactive.Linq;

namespace Dratanor.Foundation
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Calls <paramref name="selector"/> with each value and the one before it; the first value
        /// only becomes the base for the second.
        /// </summary>
        public static IObservable<TResult> WithPrevious<T, TResult>(this IObservable<T> source, Func<T, T, TResult> selector) =>
            source.Buffer(2, 1).Where(pair => pair.Count == 2).Select(pair => selector(pair[0], pair[1]));
    }
}
