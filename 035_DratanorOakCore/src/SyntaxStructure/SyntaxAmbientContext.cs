/*
 * Immutable set of external-reference resolvers, keyed by their closed
 * ISyntaxExternalReferenceResolver<TKey, TResult> type, plus a number run cache. Add and
 * WithNumberRunCachingService return new contexts and leave the original as it was, so a context
 * is built by chaining from Empty. Resolve and validate calls look up the resolver for the exact
 * key and result types and delegate to it.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Services;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// While <see cref="ISyntaxCalculationResultCollection"/> allows for communication between nodes,
/// this one serves as a way of communicating with nodes above the tree being calculated.
/// </summary>
public sealed class SyntaxAmbientContext : ISyntaxAmbientContext {
    private readonly ImmutableDictionary<Type, object> _resolvers;

    public INumberRunCache NumberRunCache { get; }

    private SyntaxAmbientContext(ImmutableDictionary<Type, object> resolvers, INumberRunCache numberRunCache) {
        this._resolvers = resolvers;

        this.NumberRunCache = numberRunCache;
    }

    private ISyntaxExternalReferenceResolver<TKey, TResult> GetResolver<TKey, TResult>() {
        if (this._resolvers.TryGetValue(typeof(ISyntaxExternalReferenceResolver<TKey, TResult>), out object? resolver))
            return (ISyntaxExternalReferenceResolver<TKey, TResult>)resolver;

        // Raised by both resolve and validate when no resolver was added for that type pair.
        throw new InvalidOperationException($"Failed to find resolver for reference of type {typeof(TKey)}, {typeof(TResult)}");
    }

    public SyntaxAmbientContext Add<TKey, TResult>(ISyntaxExternalReferenceResolver<TKey, TResult> resolver) {
        // ImmutableDictionary.Add throws when a different resolver is already registered for the
        // same type pair.
        return new SyntaxAmbientContext(this._resolvers.Add(typeof(ISyntaxExternalReferenceResolver<TKey, TResult>), resolver), this.NumberRunCache);
    }

    public SyntaxAmbientContext WithNumberRunCachingService(INumberRunCache numberRunCache) {
        // Keeps the resolvers and swaps only the cache.
        return new SyntaxAmbientContext(this._resolvers, numberRunCache);
    }

    public TResult ResolveExternalReference<TKey, TResult>(TKey key) {
        var resolver = this.GetResolver<TKey, TResult>();
        return resolver.ResolveReference(key);
    }

    public bool ValidateExternalReference<TKey, TResult>(TKey key) {
        var resolver = this.GetResolver<TKey, TResult>();
        return resolver.ValidateReference(key);
    }

    /// <summary>
    /// Starts with no resolvers, and NumberRunCache stays null until WithNumberRunCachingService is
    /// called on the chain.
    /// </summary>
    public static SyntaxAmbientContext Empty { get; } = new SyntaxAmbientContext(ImmutableDictionary<Type, object>.Empty, null);
}
