/*
 * Compares objects by a key that a projection function extracts, using a key comparer that
 * defaults to EqualityComparer<TKey>.Default. The static Create helpers let the compiler infer the
 * type arguments instead of spelling them out.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Library
{
    public static class ProjectionEqualityComparer
    {
        public static ProjectionEqualityComparer<TSource, TKey> Create<TSource, TKey>(
         Func<TSource, TKey> projection)
        {
            return new ProjectionEqualityComparer<TSource, TKey>(projection);
        }

        /// <summary>
        /// The ignored value exists only so TSource is inferred from an example, which also allows
        /// anonymous types.
        /// </summary>
        public static ProjectionEqualityComparer<TSource, TKey> Create<TSource, TKey>(
            TSource ignored,
            Func<TSource, TKey> projection)
        {
            return new ProjectionEqualityComparer<TSource, TKey>(projection);
        }
    }

    public static class ProjectionEqualityComparer<TSource>
    {
        public static ProjectionEqualityComparer<TSource, TKey> Create<TKey>(
            Func<TSource, TKey> projection)
        {
            return new ProjectionEqualityComparer<TSource, TKey>(projection);
        }
    }

    public class ProjectionEqualityComparer<TSource, TKey> : IEqualityComparer<TSource>
    {
        private readonly IEqualityComparer<TKey> _comparer;
        private readonly Func<TSource, TKey> _projection;

        public ProjectionEqualityComparer(Func<TSource, TKey> projection)
        :this(projection, null)
        {
        }

        public ProjectionEqualityComparer(Func<TSource, TKey> projection, IEqualityComparer<TKey> comparer)
        {
            // A null comparer falls back to the default; a null projection throws.
            _comparer = comparer ?? System.Collections.Generic.EqualityComparer<TKey>.Default;
            _projection = projection ?? throw new ArgumentNullException("projection");
        }

        public bool Equals(TSource x, TSource y)
        {
            if (x is null && y is null)
                return true;

            if (x is null || y is null)
                return false;

            // The projection runs on each call, so it must return equal keys for the same object
            // every time or hash-based lookups break.
            return _comparer.Equals(_projection(x), _projection(y));
        }

        public int GetHashCode(TSource obj)
        {
            if (obj is null)
                throw new ArgumentNullException("obj");

            TKey projection = _projection(obj);

            // A null key hashes to 0; a null object throws here, though Equals accepts nulls.
            if (projection is null)
                return 0;

            return _comparer.GetHashCode(projection);
        }
    }
}
