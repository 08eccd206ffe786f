/*
 * Serializes ImmutableArray<TValue> as a composite with one member at index 0: the backing
 * TValue[] field named by the constant.
 */
using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Serialization.Serializers;

internal sealed class ImmutableArraySerializer<TValue> : CompositeSerializer<ImmutableArray<TValue>>
{
	private const string c_backingArrayFieldName = "array";

	protected override void Configure()
	{
		RegisterMember<TValue[]>(0, c_backingArrayFieldName);
	}
}
