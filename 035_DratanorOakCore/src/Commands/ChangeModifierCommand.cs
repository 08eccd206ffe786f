/*
 * Carries the key of a page object and the modifier, which must not be null, that should replace
 * its current one.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Commands;

public sealed class ChangeModifierCommand
{
	public IModifier NewModifier { get; }
	public PageObjectKey PageObjectKey { get; }

	public ChangeModifierCommand(
		PageObjectKey pageObjectKey,
		IModifier newModifier)
	{
		PageObjectKey = pageObjectKey;
		NewModifier = newModifier ?? throw new ArgumentNullException(nameof(newModifier));
	}
}
