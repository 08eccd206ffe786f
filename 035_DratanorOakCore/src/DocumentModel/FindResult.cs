/*
 * Wraps a found value with an optional link to the result it was found under, which forms a chain
 * toward the root. FindParent walks that chain upward, starting at the parent and not at this
 * result, and returns the first ancestor value of the requested type.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.DocumentModel
{
    public sealed class FindResult<T> : IFindResult
    {
        public FindResult(T value, Maybe<IFindResult> parent)
        {
            Result = value;
            this._parent = parent;
        }

        Maybe<IFindResult> IFindResult.Parent => this._parent;

        public T Result { get; }

        /// <summary>
        /// Checks each ancestor in turn. A FindResult of exactly T2 yields its Result directly, any
        /// other result is asked through GetValue, and otherwise the search recurses to the next
        /// parent until the chain ends with Empty.
        /// </summary>
        private Maybe<T2> FindParent<T2>(Maybe<IFindResult> parent)
            where T2 : class
        {
            if (!parent.HasValue)
                return Maybe<T2>.Empty;

            if (parent.Value is FindResult<T2> x)
                return (Maybe<T2>) x.Result;

            var t2 = parent.Value.GetValue<T2>();

            if (t2.HasValue)
                return (Maybe<T2>) t2.Value;

            return FindParent<T2>(parent.Value.Parent);
        }

        public Maybe<T2> FindParent<T2>()
            where T2 : class
        {
            return FindParent<T2>(this._parent);
        }

        public Maybe<T1> GetValue<T1>()
            where T1 : class
        {
            if (this.Result is T1 result)
                return new Maybe<T1>(result);

            return Maybe<T1>.Empty;
        }

        private readonly Maybe<IFindResult> _parent;
    }
}
