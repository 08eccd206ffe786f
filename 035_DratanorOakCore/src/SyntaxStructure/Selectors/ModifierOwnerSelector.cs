/*
 * Matches a node whose annotation was produced by a modifier context owner holding the same
 * modifier key as the one given at construction.
 */
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ModifierOwnerSelector 
	: ISyntaxNodeSelector
{
    private readonly ModifierKey _modifierKey;

    public ModifierOwnerSelector(
	    ModifierKey modifierKey)
	{
	    _modifierKey = modifierKey;
    }

	public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
	    // A producer of any other type never matches.
	    if (path.Current.Annotation.Producer is ModifierContextOwner contextOwner)
	    {
		    return contextOwner.ModifierKey.Equals(_modifierKey);
	    }

		return false;
	}
}
