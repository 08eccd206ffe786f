/*
 * Stores, for each property type, an immutable stack of value-and-selector entries, and resolves a
 * property at a node path by walking that stack from the most recently set entry down. SetProperty
 * pushes an entry and returns a new collection, leaving the old one untouched. All three Resolve
 * methods run the same walk in the nested chained resolver. The first entry whose selector accepts
 * the path and whose resolved origin is at or below the threshold wins; otherwise the fallback
 * resolver supplies a default. While a selector runs, a chain-scoped resolver limits lookups of
 * the same property type to entries below the one being tested.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class SyntaxPropertyCollection : ISyntaxPropertyCollection
{
    /// <summary>
    /// Supplies the default value for a property type when it has no entries or when no entry
    /// qualifies. It is carried into every collection that SetProperty derives.
    /// </summary>
    private readonly ISyntaxPropertyFallbackResolver _fallbackResolver;

    /// <summary>
    /// Values are stored as object because each key has its own value type. Every read casts back,
    /// and that cast throws InvalidCastException if the same property type is used with two
    /// different TValue arguments.
    /// </summary>
    private readonly ImmutableDictionary<Type, object> _propertyChains; // dictionary value type  ImmutableStack<Container<TValue>>

    /// <summary>
    /// Private, so instances come only from Create and SetProperty. Both arguments are
    /// null-checked.
    /// </summary>
    private SyntaxPropertyCollection(
        ImmutableDictionary<Type, object> propertyChains,
        ISyntaxPropertyFallbackResolver fallbackResolver)
    {
        _propertyChains = propertyChains ?? throw new ArgumentNullException(nameof(propertyChains));
        _fallbackResolver = fallbackResolver ?? throw new ArgumentNullException(nameof(fallbackResolver));
    }

    /// <summary>
    /// Shared empty collection with the default fallback resolver. SetProperty never alters it; it
    /// returns new collections.
    /// </summary>
    public static readonly SyntaxPropertyCollection EmptyDefault = Create();

    public static SyntaxPropertyCollection Create()
        => Create(new DefaultSyntaxPropertyFallbackResolver());

    public static SyntaxPropertyCollection Create(ISyntaxPropertyFallbackResolver fallbackResolver)
        => new(ImmutableDictionary<Type, object>.Empty, fallbackResolver);

    /// <summary>
    /// Returns the winning traceable value itself. If TProperty has no entries, the fallback value
    /// is returned with Default origin, and the path, context, calculations and threshold are not
    /// consulted.
    /// </summary>
    public ITraceableValue<TValue> ResolveContainer<TValue, TProperty>(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations,
        PropertyOrigin threshold)
        where TProperty : ISyntaxProperty<TValue>
    {
        Type propertyType = typeof(TProperty);

        if (!_propertyChains.TryGetValue(propertyType, out object? chainObj))
        {
            TValue fallbackValue = _fallbackResolver.GetValue<TValue>(propertyType);
            return TraceableValue.Default(fallbackValue);
        }

        var chain = (ImmutableStack<Container<TValue>>)chainObj;

        // The default factory is a closure, so the fallback resolver is asked only when the walk
        // finds no qualifying entry, and anew on each such call. Passing this as properties lets
        // values and selectors resolve other properties against the full collection.
        var resolver = new SyntaxChainedValueResolver<TValue>(
            chain,
            path,
            defaultValueFactory: () =>
            {
                TValue fallback = _fallbackResolver.GetValue<TValue>(propertyType);
                return TraceableValue.Default(fallback);
            },
            properties: this,
            propertyType: propertyType);

        return resolver.ResolveContainer(ambientContext, calculations, threshold);
    }

    /// <summary>
    /// Same walk as ResolveContainer, but returns the winning entry's stored property value object
    /// rather than its resolved result. The default is wrapped in a new PropertyValue.
    /// </summary>
    public ISyntaxPropertyValueBase<TValue> ResolveProperty<TValue, TProperty>(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations,
        PropertyOrigin threshold)
        where TProperty : ISyntaxProperty<TValue>
    {
        Type propertyType = typeof(TProperty);

        if (!_propertyChains.TryGetValue(propertyType, out object? chainObj))
        {
            TValue fallbackValue = _fallbackResolver.GetValue<TValue>(propertyType);
            return new PropertyValue<TValue>(TraceableValue.Default(fallbackValue));
        }

        var chain = (ImmutableStack<Container<TValue>>)chainObj;

        var resolver = new SyntaxChainedValueResolver<TValue>(
            chain,
            path,
            defaultValueFactory: () =>
            {
                TValue fallback = _fallbackResolver.GetValue<TValue>(propertyType);
                return TraceableValue.Default(fallback);
            },
            properties: this,
            propertyType: propertyType);

        return resolver.ResolveProperty(ambientContext, calculations, threshold);
    }

    /// <summary>
    /// Same walk again, returning the stored property value together with its resolved value and
    /// origin, so callers get both without resolving twice.
    /// </summary>
    public ResolvedPropertyValue<TValue> ResolvePropertyValue<TValue, TProperty>(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations,
        PropertyOrigin threshold)
        where TProperty : ISyntaxProperty<TValue>
    {
        Type propertyType = typeof(TProperty);

        if (!_propertyChains.TryGetValue(propertyType, out object? chainObj))
        {
            TValue fallbackValue = _fallbackResolver.GetValue<TValue>(propertyType);
            var fallbackTraceable = TraceableValue.Default(fallbackValue);

            return ResolvedPropertyValue.Default(
                new PropertyValue<TValue>(fallbackTraceable),
                fallbackValue);
        }

        var chain = (ImmutableStack<Container<TValue>>)chainObj;

        var resolver = new SyntaxChainedValueResolver<TValue>(
            chain,
            path,
            defaultValueFactory: () =>
            {
                TValue fallback = _fallbackResolver.GetValue<TValue>(propertyType);
                return TraceableValue.Default(fallback);
            },
            properties: this,
            propertyType: propertyType);

        return resolver.ResolvePropertyValue(ambientContext, calculations, threshold);
    }

    /// <summary>
    /// Explicit interface implementation that forwards to the public overload, which returns the
    /// concrete type.
    /// </summary>
    ISyntaxPropertyCollection ISyntaxPropertyCollection.SetProperty<TProperty, TValue>(
        ISyntaxPropertyValueBase<TValue> value,
        ISyntaxNodeSelector selector)
    {
        return SetProperty<TProperty, TValue>(value, selector);
    }

    /// <summary>
    /// Pushes a new entry on top of the property type's stack, so it is tried before every entry
    /// set earlier; a property type with no stack starts from an empty one. Example: setting A then
    /// B leaves B on top. B wins wherever its selector accepts and its origin passes the threshold;
    /// otherwise A is tried.
    /// </summary>
    public SyntaxPropertyCollection SetProperty<TProperty, TValue>(
        ISyntaxPropertyValueBase<TValue> value,
        ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>
    {
        if (value == null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        Type propertyType = typeof(TProperty);

        ImmutableStack<Container<TValue>> chain;

        if (_propertyChains.TryGetValue(propertyType, out object? existing))
        {
            chain = (ImmutableStack<Container<TValue>>)existing;
        }
        else
        {
            chain = ImmutableStack<Container<TValue>>.Empty;
        }

        // A null selector throws ArgumentNullException here, from the Container constructor.
        chain = chain.Push(new Container<TValue>(value, selector));

        // SetItem returns a new dictionary, so this collection and its stacks stay unchanged and
        // usable.
        return new SyntaxPropertyCollection(
            _propertyChains.SetItem(propertyType, chain),
            _fallbackResolver);
    }

    /// <summary>
    /// One stack entry: a value plus the selector that decides which node paths it applies to.
    /// </summary>
    private sealed class Container<TValue>
    {
        public Container(ISyntaxPropertyValueBase<TValue> value, ISyntaxNodeSelector selector)
        {
            Selector = selector ?? throw new ArgumentNullException(nameof(selector));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public ISyntaxNodeSelector Selector { get; }

        public ISyntaxPropertyValueBase<TValue> Value { get; }
    }

    /// <summary>
    /// Walks one property type's stack for one path. It is created per query, and again for the
    /// remainder of the stack whenever an entry's value or a selector needs to look further down.
    /// </summary>
    private sealed class SyntaxChainedValueResolver<TValue> : ISyntaxChainedValueResolver<TValue>
    {
        private readonly ImmutableStack<Container<TValue>> _chain;

        private readonly Func<ITraceableValue<TValue>> _defaultValueFactory;

        private readonly ISyntaxNodePath _path;

        private readonly ISyntaxPropertyCollection _properties;

        private readonly Type _propertyType;

        public SyntaxChainedValueResolver(
            ImmutableStack<Container<TValue>> chain,
            ISyntaxNodePath path,
            Func<ITraceableValue<TValue>> defaultValueFactory,
            ISyntaxPropertyCollection properties,
            Type propertyType)
        {
            _chain = chain;
            _path = path;
            _defaultValueFactory = defaultValueFactory;
            _properties = properties;
            _propertyType = propertyType;
        }

        public ISyntaxNodePath Path => _path;

        public ITraceableValue<TValue> ResolveContainer(ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, PropertyOrigin threshold)
        {
            var scopedResolver = new ChainScopedPropertyResolver(
                _properties,
                ambientContext,
                calculations,
                _propertyType,
                _defaultValueFactory);

            // Local copy because ImmutableStack.Pop returns a new stack; _chain is left intact for
            // other resolvers built from it.
            var chain = _chain;

            while (!chain.IsEmpty)
            {
                // Pop yields the top entry and the stack beneath it. That remainder is what both
                // the selector and the value may see.
                chain = chain.Pop(out Container<TValue> container);

                // Set before Accepts so that a selector querying this same property type resolves
                // it only against entries below the current one, never the current or higher ones.
                // Example: with stack C3, C2, C1 and C3 under test, such a lookup sees only C2 and
                // C1.
                scopedResolver.Chain = chain;

                if (container.Selector.Accepts(_path, ambientContext, scopedResolver))
                {
                    // The value resolves with a resolver over the remaining entries at the same
                    // path, which gives it access to what lies beneath it.
                    var contextResolver = new SyntaxChainedValueResolver<TValue>(
                        chain,
                        _path,
                        _defaultValueFactory,
                        _properties,
                        _propertyType);

                    var value = container.Value.ResolveValue(
                        ambientContext,
                        contextResolver,
                        _properties,
                        calculations);

                    // An accepted entry whose origin is above the threshold is skipped, and the
                    // walk continues to older entries.
                    if (value.Origin <= threshold)
                    {
                        return value;
                    }
                }
            }

            // Reached when the stack is exhausted, including when it was empty from the start.
            return _defaultValueFactory();
        }

        /// <summary>
        /// Selection is identical to ResolveContainer; the value is resolved only to test its
        /// origin.
        /// </summary>
        public ISyntaxPropertyValueBase<TValue> ResolveProperty(
            ISyntaxAmbientContext ambientContext,
            ISyntaxCalculationResultCollection calculations,
            PropertyOrigin threshold)
        {
            var scopedResolver = new ChainScopedPropertyResolver(
                _properties,
                ambientContext,
                calculations,
                _propertyType,
                _defaultValueFactory);

            var chain = _chain;

            while (!chain.IsEmpty)
            {
                chain = chain.Pop(out Container<TValue> container);

                scopedResolver.Chain = chain;

                if (container.Selector.Accepts(_path, ambientContext, scopedResolver))
                {
                    var contextResolver = new SyntaxChainedValueResolver<TValue>(
                        chain,
                        _path,
                        _defaultValueFactory,
                        _properties,
                        _propertyType);

                    var propertyValue = container.Value;

                    var value = propertyValue.ResolveValue(
                        ambientContext,
                        contextResolver,
                        _properties,
                        calculations);

                    if (value.Origin <= threshold)
                    {
                        // The stored property value is returned, not the resolved value, so the
                        // caller holds the entry itself.
                        return propertyValue;
                    }
                }
            }

            return new PropertyValue<TValue>(_defaultValueFactory());
        }

        public ResolvedPropertyValue<TValue> ResolvePropertyValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxCalculationResultCollection calculations,
            PropertyOrigin threshold)
        {
            var scopedResolver = new ChainScopedPropertyResolver(
                _properties,
                ambientContext,
                calculations,
                _propertyType,
                _defaultValueFactory);

            var chain = _chain;

            while (!chain.IsEmpty)
            {
                chain = chain.Pop(out Container<TValue> container);

                scopedResolver.Chain = chain;

                if (container.Selector.Accepts(_path, ambientContext, scopedResolver))
                {
                    var contextResolver = new SyntaxChainedValueResolver<TValue>(
                        chain,
                        _path,
                        _defaultValueFactory,
                        _properties,
                        _propertyType);

                    var propertyValue = container.Value;

                    var value = propertyValue.ResolveValue(
                        ambientContext,
                        contextResolver,
                        _properties,
                        calculations);

                    if (value.Origin <= threshold)
                    {
                        return new ResolvedPropertyValue<TValue>(
                            propertyValue,
                            value.Value,
                            value.Origin);
                    }
                }
            }

            // The default result is built from one factory call so that the property value and the
            // plain value agree.
            var fallbackTraceable = _defaultValueFactory();

            return ResolvedPropertyValue.Default(
                new PropertyValue<TValue>(fallbackTraceable),
                fallbackTraceable.Value);
        }

        /// <summary>
        /// Property resolver handed to selectors. For other property types it defers to the base
        /// resolver over the whole collection. For the property being walked it resolves only
        /// against Chain.
        /// </summary>
        private sealed class ChainScopedPropertyResolver : SyntaxPropertyResolver
        {
            private readonly Func<ITraceableValue<TValue>> _defaultValueFactory;

            private readonly Type _propertyType;

            /// <summary>
            /// The owning loop changes this before each Accepts call, so it reflects the walk's
            /// position only during that call. It starts empty.
            /// </summary>
            public ImmutableStack<Container<TValue>> Chain { get; set; } = ImmutableStack<Container<TValue>>.Empty;

            public ChainScopedPropertyResolver(
                ISyntaxPropertyCollection properties,
                ISyntaxAmbientContext ambientContext,
                ISyntaxCalculationResultCollection calculations,
                Type propertyType,
                Func<ITraceableValue<TValue>> defaultValueFactory)
                : base(properties, ambientContext, calculations)
            {
                _propertyType = propertyType;
                _defaultValueFactory = defaultValueFactory;
            }

            public override ResolvedPropertyValue<TValue2> ResolvePropertyValue<TValue2, TProperty2>(
                ISyntaxNodePath path,
                PropertyOrigin threshold)
            {
                // Other property types go through the full collection.
                if (typeof(TProperty2) != _propertyType)
                {
                    return base.ResolvePropertyValue<TValue2, TProperty2>(path, threshold);
                }

                // The path argument may differ from the walk's path, so a selector can read this
                // property at another node, still limited to the lower entries.
                var resolver = new SyntaxChainedValueResolver<TValue>(
                    Chain,
                    path,
                    _defaultValueFactory,
                    this.Properties,
                    _propertyType);

                // The double cast through object converts to the caller's generic type. It
                // succeeds when TValue2 matches TValue.
                return (ResolvedPropertyValue<TValue2>)(object)resolver.ResolvePropertyValue(
                    AmbientContext,
                    this.Calculations,
                    threshold);
            }

            public override TValue2 ResolveValue<TValue2, TProperty2>(ISyntaxNodePath path)
            {
                if (typeof(TProperty2) != _propertyType)
                {
                    return base.ResolveValue<TValue2, TProperty2>(path);
                }

                var resolver = new SyntaxChainedValueResolver<TValue>(
                    Chain,
                    path,
                    _defaultValueFactory,
                    this.Properties,
                    _propertyType);

                // Everything is passed as the threshold, matching the base ResolveValue.
                return (TValue2)(object)resolver.ResolveContainer(
                    AmbientContext,
                    this.Calculations,
                    PropertyOrigin.Everything).Value;
            }
        }
    }
}
