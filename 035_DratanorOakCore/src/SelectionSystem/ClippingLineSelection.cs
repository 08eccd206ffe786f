/*
 * Selects the clipping line of the value axis named by a key fixed at construction.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

public sealed class ClippingLineSelection : IClippingLineSelection
{
	public ClippingLineSelection(ValueAxisKey valueAxisKey)
	{
		ValueAxisKey = valueAxisKey;
	}

	public ValueAxisKey ValueAxisKey
	{
		get;
	}
}
