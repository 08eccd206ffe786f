/*
 * Serves flag definitions from two lazily loaded immutable tables: one maps Key to FlagDefinition,
 * the other maps arbitrary lookup objects to a Key. A lookup by object uses it directly if it is a
 * Key, otherwise translates it through the key table before reading the flag table. The resolver
 * methods delegate to these lookups, so a reference is valid exactly when a definition is found.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using Dratanor.Diagnostics;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Content
{
    public sealed class FlagRepository : IFlagRepository , ISyntaxExternalReferenceResolver<Key,FlagDefinition>, ISyntaxExternalReferenceResolver<object,FlagDefinition>
    {
        public static readonly Key DefaultKey = Key.FromInt32(0);
        
        public static FlagRepository Instance { get; } = new FlagRepository();
        
        private readonly Lazy<ImmutableDictionary<Key, FlagDefinition>> _flags;
        private readonly Lazy<ImmutableDictionary<object, Key>> _keys;

        public FlagRepository()
        {
            // Each table loads independently on first use, so the key table is read only when a
            // non-Key object is looked up; ExecutionAndPublication runs each initializer once
            // while concurrent first callers wait for it.
            _flags = new Lazy<ImmutableDictionary<Key, FlagDefinition>>(InitFlags, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
            _keys  = new Lazy<ImmutableDictionary<object, Key>>(InitKeys, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        }

        private static ImmutableDictionary<Key, FlagDefinition> InitFlags()
        {
            // The using block disposes the session after the property is read, so the profile
            // covers the generator's load.
            using (Profiler.NewProfilingSession("Init FlagGenerator.Flags"))
                return FlagGenerator.Flags;
        }

        private static ImmutableDictionary<object, Key> InitKeys()
        {
            using (Profiler.NewProfilingSession("Init FlagGenerator.Keys"))
                return FlagGenerator.Keys;
        }

        public IImmutableDictionary<Key, FlagDefinition> GetAllFlags()
        {
            return _flags.Value;
        }

        public FlagDefinition GetFlag(Key flagKey)
        {
            // A missing key leaves result at its default, so callers get null instead of an
            // exception.
            _flags.Value.TryGetValue(flagKey, out var result);

            return result;
        }

        public FlagDefinition GetFlag(object searchElement)
        {
            if (searchElement is Key key) return GetFlag(key);
            
            var resultKey = GetKey(searchElement);

            // A null key means the object has no entry in the key table.
            if (resultKey is not null) return GetFlag(resultKey);
            
            return null;
        }

        public Key GetKey(object searchElement)
        {
            _keys.Value.TryGetValue(searchElement, out var result);

            return result;
        }

        public FlagDefinition ResolveReference(Key key)
        {
            return GetFlag(key);
        }

        public FlagDefinition ResolveReference(object key)
        {
            return GetFlag(key);
        }

        public bool ValidateReference(Key key)
        {
            return GetFlag(key) is not null;
        }

        public bool ValidateReference(object key)
        {
            return GetFlag(key) is not null;
        }
    }
}
