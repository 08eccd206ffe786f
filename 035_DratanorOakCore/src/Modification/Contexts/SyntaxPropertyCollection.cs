/*
 * Stores, per property type, an immutable stack of selector-guarded values and resolves a property
 * for a node path by searching that stack from the most recently set entry downward. SetProperty
 * never mutates anything: it appends a Container to the chain for TProperty and returns a new
 * collection that shares the fallback resolver. ResolveContainer builds a
 * SyntaxChainedValueResolver over the chain. Each matching entry's value receives a resolver
 * limited to the entries below it, so a value can build on what was set earlier. When no chain
 * exists or no entry yields a result, the fallback resolver's value is returned with default
 * origin.
 */
using Dratanor.Library;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SyntaxPropertyCollection : ISyntaxPropertyCollection
    {
        /// <summary>
        /// Supplies the value used when no chain entry yields a result; every collection derived
        /// through SetProperty shares it unchanged.
        /// </summary>
        private readonly ISyntaxPropertyFallbackResolver _fallbackResolver;
        /// <summary>
        /// Keyed by the TProperty type, and each value is a boxed
        /// SyntaxPropertyChain&lt;TValue&gt;. A given property type must therefore always be used
        /// with the same TValue, or the casts in ResolveContainer and SetProperty throw
        /// InvalidCastException.
        /// </summary>
        private readonly ImmutableDictionary<Type, object> _propertyChains;

        private SyntaxPropertyCollection(ImmutableDictionary<Type, object> propertyChains, ISyntaxPropertyFallbackResolver fallbackResolver)
        {
            _propertyChains = propertyChains
                ?? throw new ArgumentNullException(nameof(propertyChains));

            _fallbackResolver = fallbackResolver
                ?? throw new ArgumentNullException(nameof(fallbackResolver));
        }

        /// <summary>
        /// Index of the most recently added entry; for a chain of three entries this is 2. An empty
        /// chain would give -1, which makes the resolver loop fall straight through to the default.
        /// </summary>
        private static int GetTopIndex<TValue>(SyntaxPropertyChain<TValue> chain)
        {
            return chain.Containers.Count - 1;
        }

        public static SyntaxPropertyCollection Create()
        {
            return Create(
                new DefaultSyntaxPropertyFallbackResolver());
        }

        public static SyntaxPropertyCollection Create(
            ISyntaxPropertyFallbackResolver fallbackResolver)
        {
            return new SyntaxPropertyCollection(
                ImmutableDictionary<Type, object>.Empty,
                fallbackResolver);
        }
        public ITraceableValue<TValue> ResolveContainer<TValue, TProperty>(
            ISyntaxNodePath path,
            ISyntaxAmbientContext ambientContext,
            ISyntaxCalculationResultCollection calculations,
            PropertyOrigin threshold)
            where TProperty : ISyntaxProperty<TValue>
        {
            var key = typeof(TProperty);

            // No chain for this property means nothing was ever set for it, so the fallback is
            // returned directly without building a resolver.
            if(!_propertyChains.TryGetValue(key, out var rawContainer))
                return TraceableValue.Default(
                    _fallbackResolver.GetValue<TValue, TProperty>());

            var chain = (SyntaxPropertyChain<TValue>)rawContainer;
            var topIndex = GetTopIndex(chain);

            // The fallback is computed once here, before the search, and captured by the default
            // factory, so every nested resolver built during this call returns the same fallback.
            var fallback = _fallbackResolver.GetValue<TValue, TProperty>();
            // This whole collection is passed rather than a truncated one, so selectors and values
            // still see every property when they look up other properties.
            var resolver = new SyntaxChainedValueResolver<TValue>(
                chain,
                topIndex,
                path,
                () => TraceableValue.Default(fallback),
                this);

            return resolver.ResolveContainer(ambientContext, calculations, threshold);
        }

        /// <summary>
        /// Returns a new collection and leaves the receiver's chain as it was. A later call for the
        /// same TProperty takes priority over earlier ones, because resolution starts at the end of
        /// the chain.
        /// </summary>
        public ISyntaxPropertyCollection SetProperty<TProperty, TValue>(
            ISyntaxPropertyValueBase<TValue> value,
            ISyntaxNodeSelector selector)
            where TProperty : ISyntaxProperty<TValue>
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            var key = typeof(TProperty);

            SyntaxPropertyChain<TValue> rawChain;
            if (_propertyChains.TryGetValue(key, out var rawContainer))
                rawChain = (SyntaxPropertyChain<TValue>)rawContainer;
            else
                rawChain = SyntaxPropertyChain<TValue>.Empty;

            // A null selector is rejected here by the Container constructor with
            // ArgumentNullException.
            rawChain = rawChain.Add(new Container<TValue>(value, selector));
            return new SyntaxPropertyCollection(_propertyChains.SetItem(key, rawChain), _fallbackResolver);
        }

        /// <summary>
        /// Pairs one value with the selector that decides which node paths the value applies to.
        /// </summary>
        private sealed class Container<TValue>
        {
            public Container(ISyntaxPropertyValueBase<TValue> value, ISyntaxNodeSelector selector)
            {
                Selector = selector
                    ?? throw new ArgumentNullException(nameof(selector));

                Value = value
                    ?? throw new ArgumentNullException(nameof(value));
            }

            public ISyntaxNodeSelector Selector
            {
                get;
            }

            public ISyntaxPropertyValueBase<TValue> Value
            {
                get;
            }
        }

        /// <summary>
        /// Resolves one property by walking a chain from _topIndex down to 0. Example with entries
        /// A, B and C added in that order: the first resolver starts at C (index 2). If C's
        /// selector accepts the path, C's value is resolved with a new resolver starting at B
        /// (index 1), which lets C defer to or combine with B and A.
        /// </summary>
        private sealed class SyntaxChainedValueResolver<TValue> : ISyntaxChainedValueResolver<TValue>
        {
            private readonly SyntaxPropertyChain<TValue> _chain;
            private readonly Func<ITraceableValue<TValue>> _defaultValueFactory;
            private readonly ISyntaxNodePath _path;
            private readonly ISyntaxPropertyCollection _properties;
            private readonly int _topIndex;

            public SyntaxChainedValueResolver(
                SyntaxPropertyChain<TValue> chain,
                int topIndex,
                ISyntaxNodePath path,
                Func<ITraceableValue<TValue>> defaultValueFactory,
                ISyntaxPropertyCollection properties)
            {
                _chain = chain
                    ?? throw new ArgumentNullException(nameof(chain));

                _topIndex = topIndex;

                _path = path
                    ?? throw new ArgumentNullException(nameof(path));

                _defaultValueFactory = defaultValueFactory;

                _properties = properties
                    ?? throw new ArgumentNullException(nameof(properties));
            }

            public ISyntaxNodePath Path => _path;

            public ITraceableValue<TValue> ResolveContainer(
                ISyntaxAmbientContext ambientContext,
                ISyntaxCalculationResultCollection calculations,
                PropertyOrigin threshold)
            {
                // One property resolver per call is shared by every selector checked in this walk,
                // giving the selectors access to the whole collection with the same ambient
                // context and calculations.
                var propertyResolver = new SyntaxPropertyResolverLazy(_properties, ambientContext, calculations);

                for (var index = _topIndex; index >= 0; index--)
                {
                    var selector = _chain.Containers[index];

                    if (selector.Selector.Accepts(_path, ambientContext, propertyResolver))
                    {
                        var resolver = new SyntaxChainedValueResolver<TValue>(
                            _chain,
                            index - 1,
                            _path,
                            _defaultValueFactory,
                            _properties);

                        var value = selector.Value.ResolveValue(
                            ambientContext,
                            resolver,
                            _properties,
                            calculations);

                        // An entry whose result has an origin greater than the threshold is
                        // skipped, and the walk continues with lower entries, so callers can limit
                        // which origins they accept.
                        if (value.Origin <= threshold)
                            return value;
                    }
                }

                // Reached when no entry accepts the path, when no accepted entry meets the
                // threshold, or when the start index is -1.
                return _defaultValueFactory();
            }
        }

        /// <summary>
        /// Immutable list of one property's entries in insertion order. Add returns a new chain and
        /// leaves this one untouched, which lets older collections keep their state.
        /// </summary>
        private sealed class SyntaxPropertyChain<TValue>
        {
            private SyntaxPropertyChain(ImmutableList<Container<TValue>> containers)
            {
                Containers = containers
                    ?? throw new ArgumentNullException(nameof(containers));
            }

            public ImmutableList<Container<TValue>> Containers
            {
                get;
            }

            /// <summary>
            /// Each access allocates a new empty chain around the shared empty list.
            /// </summary>
            public static SyntaxPropertyChain<TValue> Empty
            {
                get
                {
                    return new SyntaxPropertyChain<TValue>(
                        ImmutableList<Container<TValue>>.Empty);
                }
            }

            public SyntaxPropertyChain<TValue> Add(Container<TValue> container)
            {
                return new SyntaxPropertyChain<TValue>(
                    Containers.Add(container));
            }
        }
    }
}
