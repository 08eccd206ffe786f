/*
 * Memoizes bindings per key: a hit returns the stored binding, and a miss runs the factory once
 * and stores its result under that key.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Serialization.Bindings;

internal sealed class BindingCache
{
    internal IBinding GetOrCreateBinding(IBindingKey key, Func<IBinding> factory)
    {
        ArgumentNullException.ThrowIfNull(key, nameof(key));
        ArgumentNullException.ThrowIfNull(factory, nameof(factory));

        if (_cache.TryGetValue(key, out IBinding? binding)) return binding;

        binding = factory();
        _cache.Add(key, binding);
        return binding;
    }

    private readonly Dictionary<IBindingKey, IBinding> _cache = new();
}
