/*
 * Gives cloned modifier auxiliaries unique keys using the same scheme as the auxiliary shape
 * cloner: an empty key gets a fresh key, and a mapped key is replaced. Because auxiliaries hold no
 * nested key references here, cloning stops at the auxiliary's own key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;

namespace Dratanor.Oak.Core.Cloning;

public sealed class AuxiliaryUniqueCloner(IUniqueKeyGenerator<ModifierAuxiliaryKey> keyGenerator)
	: IUniqueCloner<IModifierAuxiliary>
{
	private readonly IUniqueKeyGenerator<ModifierAuxiliaryKey> _keyGenerator = keyGenerator
		?? throw new ArgumentNullException(nameof(keyGenerator));

	public IModifierAuxiliary CloneWithKeyMap(IModifierAuxiliary original, KeyMap keyMap)
	{
		if (original.Key.IsEmpty)
		{
			original = original.WithKey(_keyGenerator.GetNext());
		}
		else if (keyMap.TryGet(original.Key, out ModifierAuxiliaryKey newKey))
		{
			original = original.WithKey(newKey);
		}

		return original;
	}

	/// <summary>
	/// Builds a one-entry map from the old key to a newly generated one, or an empty map when there
	/// is no key to pair.
	/// </summary>
	public KeyMap GenerateKeyMap(IModifierAuxiliary original)
	{
		ModifierAuxiliaryKey originalKey = original.Key;
		if (originalKey.IsEmpty)
		{
			return KeyMap.Empty;
		}

		return KeyMap.Create(originalKey, _keyGenerator.GetNext());
	}
}
