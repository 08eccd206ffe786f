using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A <see cref="ISyntaxNodeSelector" /> that accept any node having a <see cref="IAuxiliarySyntaxAnnotation" /> matching the specified auxiliary key.
/// </summary>
public sealed class AuxiliarySelector : ISyntaxNodeSelector
{
	private readonly ModifierAuxiliaryKey _key;

	/// <summary>
	/// Initializes a new instance of the <see cref="AuxiliarySelector" /> class with the given <see cref="ModifierAuxiliaryKey" />.
	/// </summary>
	/// <param name="key">The <see cref="ModifierAuxiliaryKey" />.</param>
	public AuxiliarySelector(ModifierAuxiliaryKey key)
	{
		// Matching compares keys with ==, so only that operator's equality counts.
		_key = key;
	}

	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
		path.Current.Annotation is IAuxiliarySyntaxAnnotation annotation && annotation.AuxiliaryKey == _key;
}
