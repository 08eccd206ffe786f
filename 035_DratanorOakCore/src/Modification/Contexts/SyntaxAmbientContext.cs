/*
 * Holds external reference resolvers in an immutable dictionary keyed by the closed resolver
 * interface type, such as ISyntaxExternalReferenceResolver of a key and result pair. Add returns a
 * new context and leaves the old one unchanged. The resolve and validate calls look up the
 * resolver registered for their exact key and result types and forward the key to it. Lookup
 * matches exact types only, so a resolver stored under a base or derived type pair is not found.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SyntaxAmbientContext
        : ISyntaxAmbientContext
    {
        /// <summary>
        /// The starting point for building a context. It has no resolvers, so any resolve or
        /// validate call on it throws.
        /// </summary>
        public static SyntaxAmbientContext Empty { get; } = new SyntaxAmbientContext(ImmutableDictionary<Type, object>.Empty);

        private readonly ImmutableDictionary<Type, object> _resolvers;

        private SyntaxAmbientContext(ImmutableDictionary<Type, object> resolvers)
        {
            _resolvers = resolvers ?? throw new ArgumentNullException(nameof(resolvers));
        }

        public SyntaxAmbientContext Add<TKey, TResult>(ISyntaxExternalReferenceResolver<TKey, TResult> resolver)
        {
            // Adding a different resolver for a key and result pair that is already registered
            // throws ArgumentException.
            return new SyntaxAmbientContext(_resolvers.Add(typeof(ISyntaxExternalReferenceResolver<TKey, TResult>), resolver));
        }

        private ISyntaxExternalReferenceResolver<TKey, TResult> GetResolver<TKey, TResult>()
        {
            object resolver;

            // A missing resolver raises InvalidOperationException naming both type arguments, not
            // a null result.
            if (!_resolvers.TryGetValue(typeof(ISyntaxExternalReferenceResolver<TKey, TResult>), out resolver))
            {
                throw new InvalidOperationException(
                    $"Failed to find resolver for reference of type {typeof(TKey)}, {typeof(TResult)}");
            }

            // The cast cannot fail, because Add stores each resolver under its own interface type.
            return (ISyntaxExternalReferenceResolver<TKey, TResult>)resolver;
        }

        public TResult ResolveExternalReference<TKey, TResult>(TKey key)
        {
            return GetResolver<TKey, TResult>().ResolveReference(key);
        }

        public bool ValidateExternalReference<TKey, TResult>(TKey key)
        {
            return GetResolver<TKey, TResult>().ValidateReference(key);
        }
    }
}
