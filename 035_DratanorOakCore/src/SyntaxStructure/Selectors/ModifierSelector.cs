/*
 * Delegates matching to the core selector of a modifier, which is looked up by key in the ambient
 * context.
 */
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ModifierSelector 
	: ISyntaxNodeSelector
{
	private readonly ModifierKey _key;
	public ModifierSelector(
		ModifierKey key
		)
	{
		_key = key;
	}

	public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		// Validation comes first, so a key that does not validate returns false before resolution
		// is attempted.
		if (!ambientContext.ValidateExternalReference<ModifierKey, IModifier>(_key))
			return false;

		var modifier = ambientContext.ResolveExternalReference<ModifierKey, IModifier>(_key);

		// The path, context and resolver pass through unchanged.
		return modifier.ModifierCore.GetCoreSelector().Accepts(path, ambientContext, propertyResolver);
	}
}
