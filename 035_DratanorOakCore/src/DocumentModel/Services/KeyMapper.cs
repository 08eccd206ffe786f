/*
 * Maps old keys to new keys of any type in an immutable dictionary typed as object to object.
 * Mappings are collected through a Builder and frozen with Create. Mappers can then be combined
 * with Merge and queried with TryGet, and each of these returns a new mapper or a value without
 * changing existing ones.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.DocumentModel.Services
{
    public sealed class KeyMapper
    {
        public class Builder
        {
            private readonly ImmutableDictionary<object, object>.Builder _keyMap = ImmutableDictionary.CreateBuilder<object, object>();

            public void Add<T>(T oldKey, T newKey)
            {
                // The builder's Add throws ArgumentException when the same old key is added twice.
                _keyMap.Add(oldKey, newKey);
            }

            public KeyMapper Create()
            {
                return new KeyMapper(_keyMap.ToImmutable());
            }
        }

        public static Builder CreateBuilder()
        {
            return new Builder();
        }

        /// <summary>
        /// A shared mapper with no entries, where every TryGet returns false.
        /// </summary>
        public static KeyMapper Empty { get; } = new KeyMapper(ImmutableDictionary<object, object>.Empty);

        private readonly ImmutableDictionary<object, object> _keyMap;

        private KeyMapper(ImmutableDictionary<object, object> keyMap)
        {
            _keyMap = keyMap ?? throw new System.ArgumentNullException(nameof(_keyMap));
        }

        public KeyMapper Merge(KeyMapper other)
        {
            // AddRange throws ArgumentException when both mappers map one key to different values.
            // A key mapped to an equal value in both is accepted.
            return new KeyMapper(_keyMap.AddRange(other._keyMap));
        }

        public bool TryGet<T>(T key, out T newKey)
        {
            if (_keyMap.TryGetValue(key, out object candidateKey))
            {
                // A mapped value that is not a T counts as not found, so TryGet returns false and
                // newKey is left as default.
                if (candidateKey is T casted)
                {
                    newKey = casted;
                    return true;
                }
            }

            newKey = default(T);
            return false;
        }
    }
}
