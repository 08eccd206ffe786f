/*
 * Carries a data segment, which must not be null, and the key of the modifier that the segment
 * change applies to.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed class ChangeDataSegmentCommand
{
	public IDataSegment Segment { get; }

	public ModifierKey ModifierKey { get; }

	public ChangeDataSegmentCommand(
		IDataSegment segment,
		ModifierKey modifierKey)
	{
		Segment = segment ?? throw new ArgumentNullException(nameof(segment));
		ModifierKey = modifierKey;
	}
}
