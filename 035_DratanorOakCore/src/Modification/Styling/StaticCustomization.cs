/*
 * Pairs a customization target with a value of any type and gives the pair value equality. Equals
 * compares the targets and then the values, and prefers the value's own data equality when the
 * value implements an IDataEquatable interface. WithTarget and WithValue build new pairs instead
 * of changing this one. The DynamicallyAccessedMembers annotations keep TValue's public
 * constructors, fields and properties available to reflection after trimming.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification.Styling;

public static class StaticCustomization
{
	/// <summary>
	/// Lets the compiler infer TValue from the value argument.
	/// </summary>
	public static StaticCustomization<TValue> Create
		<[DynamicallyAccessedMembers(
			DynamicallyAccessedMemberTypes.PublicConstructors
			| DynamicallyAccessedMemberTypes.PublicFields
			| DynamicallyAccessedMemberTypes.NonPublicFields
			| DynamicallyAccessedMemberTypes.PublicProperties
			| DynamicallyAccessedMemberTypes.NonPublicProperties)]
		TValue>(IStaticCustomizationTarget target, TValue value)
		=> new(target, value);
}

public class StaticCustomization<
	[DynamicallyAccessedMembers(
		DynamicallyAccessedMemberTypes.PublicConstructors
		| DynamicallyAccessedMemberTypes.PublicFields
		| DynamicallyAccessedMemberTypes.NonPublicFields
		| DynamicallyAccessedMemberTypes.PublicProperties
		| DynamicallyAccessedMemberTypes.NonPublicProperties)]
	TValue>(IStaticCustomizationTarget target, TValue value)
	: IEquatable<StaticCustomization<TValue>>
{
	public IStaticCustomizationTarget Target => target;
	public TValue Value => value;

    public bool Equals(StaticCustomization<TValue>? other)
	{
		if (other is null) return false;

		// The single-argument interface is checked first, so a value that implements both forms is
		// compared without a ContentConfig.
		if (Value is IDataEquatable<TValue> first)
			return Target.Equals(other.Target) && first.IsDataEqual(other.Value);

		// Values that implement only the config-taking form are compared with ContentConfig.All.
		if (Value is IDataEquatable<TValue, ContentConfig> second)
			return Target.Equals(other.Target) && second.IsDataEqual(other.Value, ContentConfig.All);

		// Covers every other value, including a null Value, which matches neither pattern; the
		// static object.Equals returns true when both values are null.
		return Target.Equals(other.Target) && Equals(Value, other.Value);
	}
    public override bool Equals(object? obj) => obj is StaticCustomization<TValue> v && Equals(v);
    public override int GetHashCode() => unchecked(((-677565678 * -1521134295) + EqualityComparer<IStaticCustomizationTarget>.Default.GetHashCode(Target)) * -1521134295 + (Value?.GetHashCode() ?? 0));

	public StaticCustomization<TValue> WithTarget(IStaticCustomizationTarget target) => new(target, Value);
	public StaticCustomization<TValue> WithValue(TValue value) => new(Target, value);

	public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<StaticCustomization<TValue>>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// Target is keyed 0 and Value is keyed 1.
			this.RegisterMember<IStaticCustomizationTarget>(0, nameof(Target));
			this.RegisterMember<TValue>(1, nameof(Value));
		}
	}
}
