/*
 * Clones value axis settings by replacing the axis key. An empty key always gets a newly generated
 * key, and a mapped key is swapped for its mapped value. Any other key is kept as it is.
 */
using System;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.Core.Cloning;

public sealed class ValueAxisUniqueCloner : IUniqueCloner<ValueAxisSettings>
{
    private readonly IUniqueKeyGenerator<ValueAxisKey> _keyGenerator;

    public ValueAxisUniqueCloner(IUniqueKeyGenerator<ValueAxisKey> keyGenerator)
    {
        _keyGenerator = keyGenerator ?? throw new ArgumentNullException(nameof(keyGenerator));
    }

    public ValueAxisSettings CloneWithKeyMap(ValueAxisSettings original, KeyMap keyMap)
    {
        var key = original.Key;

        // GenerateKeyMap adds no entry for an empty key, so the clone draws its own fresh key here
        // instead of looking one up.
        if (key.IsEmpty)
        {
            return original.WithKey(_keyGenerator.GetNext());
        }

        if (keyMap.TryGet(original.Key, out ValueAxisKey newKey))
        {
            return original.WithKey(newKey);
        }

        // The key is not in the map, so the original key is kept.
        return original;
    }

    public KeyMap GenerateKeyMap(ValueAxisSettings original)
    {
        if (original.Key.IsEmpty)
        {
            return KeyMap.Empty;
        }

        // The map holds a single entry, from the original key to a newly generated key.
        return KeyMap.Create(original.Key, _keyGenerator.GetNext());
    }
}
