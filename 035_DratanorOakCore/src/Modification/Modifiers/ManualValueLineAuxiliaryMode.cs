/*
 * Stores a fixed double and hands it out as a concrete data pointer for a value line. Instances
 * are made only through Create and are never changed afterwards. Two modes are equal when both are
 * manual modes holding the same number, and the nested serializer stores that number under index
 * 0.
 */
using JetBrains.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
	/// <summary>
	/// Pins the value line to a literal number.
	/// </summary>
	public sealed class ManualValueLineAuxiliaryMode : IValueLineAuxiliaryMode
	{
		public static ManualValueLineAuxiliaryMode Create(double value) => new(value);

		public double Value { get; }

		private ManualValueLineAuxiliaryMode(double value) => Value = value;

		public bool Equals(IValueLineAuxiliaryMode? other)
		{
			if (other == this)
			{
				return true;
			}
			if (other is null)
			{
				return false;
			}
			// Values are compared with ==, so a mode holding NaN equals only itself by reference,
			// and 0.0 equals -0.0.
			return other is ManualValueLineAuxiliaryMode s && Value == s.Value;
		}

		public override bool Equals(object? obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (obj is null)
			{
				return false;
			}
			return obj is IValueLineAuxiliaryMode other && Equals(other);
		}

		/// <inheritdoc />
		public IDataPointer GetDataPointer() => new ConcreteDataPointer(Value);

		/// <summary>
		/// Every instance returns the same constant. This keeps equal modes hashing alike whatever
		/// their value, but all manual modes fall into one bucket.
		/// </summary>
		public override int GetHashCode() => -73434877;

		[UsedImplicitly]
		public class Serializer : CompositeSerializer<ManualValueLineAuxiliaryMode>
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				RegisterMember<double>(0, nameof(Value));
			}
		}
	}
}
