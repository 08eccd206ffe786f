/*
 * Defines a position as a free rectangle that the constructor validates, with equality that
 * tolerates small floating-point differences. Both factories and WithBounds go through the private
 * constructor, so NaN bounds, or a width or height at or near zero, always throw. Equals and
 * IsCloseTo match only other CustomPositionDefinition instances and compare them with
 * Rectangle.IsCloseTo.
 */
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;

using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.DocumentModel.Templating;

public sealed class CustomPositionDefinition : IBoundsDefinition
{

	public static CustomPositionDefinition Create(Rectangle bounds) => new(bounds);

	/// <summary>
	/// Returns the interface type, so a caller that needs Bounds or WithBounds must use the
	/// Rectangle overload or cast the result.
	/// </summary>
	public static IPositionDefinition Create(double x, double y, double width, double height)
			=> Create(new Rectangle(x, y, width, height));

	private CustomPositionDefinition(Rectangle bounds) {
		if (Rectangle.IsNaN(bounds)) throw new ArgumentException("Bounds cannot be NaN", nameof(bounds));
		// Zero, negative or near-zero widths throw, for example a width of 0 or -5. Height follows
		// the same rule on the next line.
		if (bounds.Width.IsLessThanOrCloseTo(0)) throw new ArgumentOutOfRangeException(nameof(bounds), "Width must be postitive");
		if (bounds.Height.IsLessThanOrCloseTo(0)) throw new ArgumentOutOfRangeException(nameof(bounds), "Height must be postitive");
		Bounds = bounds;
	}


	public Rectangle Bounds { get; }



	public bool Equals(IPositionDefinition? other) {
		if (ReferenceEquals(other, this)) {
			return true;
		}
		if (other is null) {
			return false;
		}
		if (other is not CustomPositionDefinition otherCustom) {
			return false;
		}
		return Bounds.IsCloseTo(otherCustom.Bounds);
	}

	public override bool Equals(object? obj) {
		if (ReferenceEquals(obj, this)) {
			return true;
		}
		if (obj is null) {
			return false;
		}
		if (obj is not IPositionDefinition other) {
			return false;
		}
		return Equals(other);
	}

	public override int GetHashCode() => HashCode.Combine(Bounds);

	public bool IsCloseTo(IPositionDefinition other) {
		if (other is not CustomPositionDefinition otherCustom) {
			return false;
		}
		return Bounds.IsCloseTo(otherCustom.Bounds);
	}

	public override string ToString() => $"CustomPosition {Bounds}";

	public IBoundsDefinition WithBounds(Rectangle bounds) => new CustomPositionDefinition(bounds);

	public sealed class Serializer : CompositeSerializer<CustomPositionDefinition> {
		protected override void Configure() {
			SkipConstructor = true;
			RegisterMember<Rectangle>(
				fieldNumber: 0u,
				memberName: nameof(Bounds)
			);
		}
	}
}
