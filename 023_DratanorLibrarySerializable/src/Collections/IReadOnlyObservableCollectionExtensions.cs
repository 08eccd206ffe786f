using Dratanor.Library.Collections;

namespace Dratanor.Library.Serializable.Collections
{
    public static class IReadOnlyObservableCollectionExtensions
    {
        /// <summary>
        /// Wraps the source in a read-only view typed as TBase; the view follows the source's later
        /// changes.
        /// </summary>
        public static IReadOnlyObservableCollection<TBase> ToReadOnly<TBase, TDerived>(this IReadOnlyObservableCollection<TDerived> source)
            where TDerived : class, TBase
        {
            return new CastUpReadOnlyRichCollection<TBase, TDerived>(source);
        }

        /// <summary>
        /// Wraps a rich collection in a read-only view of the same item type; the view follows the
        /// collection's later changes.
        /// </summary>
        public static IReadOnlyObservableCollection<TItem> ToReadOnly<TItem>(this IRichCollection<TItem> source)
            where TItem : class
        {
            return new CastUpRichCollection<TItem, TItem>(source);
        }
    }
}
