/*
 * Serializes KeyValuePair<TKey, TValue> as a composite with Key at member index 0 and Value at
 * index 1. Both members are registered with InitMode.Manual. ConstructType then builds the pair by
 * passing the message's values at those indices to KeyValuePair's constructor.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Serialization.Composites;

namespace Dratanor.Serialization.Serializers;

internal sealed class KeyValuePairSerializer<
	[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors
	                            | DynamicallyAccessedMemberTypes.PublicFields
	                            | DynamicallyAccessedMemberTypes.NonPublicFields
	                            | DynamicallyAccessedMemberTypes.PublicProperties
	                            | DynamicallyAccessedMemberTypes.NonPublicProperties)]
	TKey,
	[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors
	                            | DynamicallyAccessedMemberTypes.PublicFields
	                            | DynamicallyAccessedMemberTypes.NonPublicFields
	                            | DynamicallyAccessedMemberTypes.PublicProperties
	                            | DynamicallyAccessedMemberTypes.NonPublicProperties)]
	TValue> : CompositeSerializer<KeyValuePair<TKey, TValue>>
{
	/// <summary>
	/// Names come from nameof, so they follow KeyValuePair's Key and Value properties.
	/// </summary>
	private static readonly string s_keyPropertyName = nameof(KeyValuePair<TKey, TValue>.Key);
	private static readonly string s_valuePropertyName = nameof(KeyValuePair<TKey, TValue>.Value);

	protected override void Configure()
	{
		RegisterMember<TKey>(0, s_keyPropertyName, InitMode.Manual);
		RegisterMember<TValue>(1, s_valuePropertyName, InitMode.Manual);
	}

	protected override KeyValuePair<TKey, TValue> ConstructType(IMessage message)
	{
		// These indices must match the ones registered in Configure; swapping them would swap key
		// and value.
		TKey key = message.GetMemberValue<TKey>(0);
		TValue value = message.GetMemberValue<TValue>(1);
		return new KeyValuePair<TKey, TValue>(key, value);
	}
}
