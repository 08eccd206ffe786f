using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming
{
	/// <summary>
	/// Defines a continuous color scheme value, one that is linked to a scheme that can change. This
	/// type can allow the end-user to switch a theme of their alteration and have this color value immediately
	/// stay on that theme, rather than being 'locked' to a set theme.
	/// </summary>
	public sealed class ColorSchemeContinuousFillColor :
		IContinuousFillColor, IEquatable<IContinuousFillColor>
	{
		/// <summary>
		/// A null pointer is rejected here, so Pointer is never null for constructed instances and
		/// the Equals and GetHashCode calls on it are safe from that.
		/// </summary>
		public ColorSchemeContinuousFillColor(IColorSchemePointer pointer)
		{
			Pointer = pointer ?? throw new ArgumentNullException(nameof(pointer));
		}

		/// <summary>
		/// The pointer to the color scheme.
		/// </summary>
		public IColorSchemePointer Pointer { get; }

		#region IEquatable<ColorSchemeContinuousFillColor>

		public bool Equals(ColorSchemeContinuousFillColor? other)
		{
			if (other is null)
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Equality depends only on the pointer, so two instances pointing at the same scheme
			// slot are interchangeable.
			return Pointer.Equals(other.Pointer);
		}

		#endregion
		#region IEquatable<IContinuousFillColor>

		/// <summary>
		/// Any IContinuousFillColor that is not this exact type is never equal, even if it would
		/// resolve to the same colour.
		/// </summary>
		public bool Equals(IContinuousFillColor? other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return other is ColorSchemeContinuousFillColor fill && Equals(fill);
		}

		#endregion
		#region Overrides

		public override bool Equals(object? other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return other is ColorSchemeContinuousFillColor color && Equals(color);
		}

		/// <summary>
		/// The hash comes from the pointer alone, which keeps it consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return Pointer.GetHashCode();
		}

		#endregion

		public sealed class Serializer : CompositeSerializer<ColorSchemeContinuousFillColor>
		{
			protected override void Configure()
			{
				// The constructor's null check is skipped on load, so a stored null pointer would
				// give an instance whose Equals and GetHashCode throw.
				SkipConstructor = true;
				RegisterMember<IColorSchemePointer>(0, nameof(Pointer));
			}
		}
	}
}
