/*
 * Defines a position as a rectangle tied to a page slot through its claim key. Unlike
 * CustomPositionDefinition, it does not validate the rectangle, and Equals compares the bounds
 * exactly. WithBounds and WithClaimKey each return a new instance that keeps the other value, and
 * the Serializer stores the claim key as field 0 and the bounds as field 1.
 */
using Dratanor.Foundation;
using Dratanor.Library.Geometry;

using Dratanor.Library.Extensions;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel.Templating;

public sealed class SlotPositionDefinition : IBoundsDefinition {

	public static SlotPositionDefinition Create(PageSlotKey claimKey, Rectangle bounds) => new(claimKey, bounds);

	private SlotPositionDefinition(PageSlotKey claimKey, Rectangle bounds) {
		ClaimKey = claimKey;
		Bounds = bounds;
	}

	public Rectangle Bounds { get; }
	public PageSlotKey ClaimKey { get; }

	public bool Equals(IPositionDefinition? other) {
		if (ReferenceEquals(other, this)) {
			return true;
		}
		if (other is null) {
			return false;
		}
		if (other is not SlotPositionDefinition otherClaim) {
			return false;
		}
		return Bounds.Equals(otherClaim.Bounds) && ClaimKey.Equals(otherClaim.ClaimKey);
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

	public override int GetHashCode() => HashCode.Combine(Bounds, ClaimKey);

	/// <summary>
	/// Closeness here means the same slot, and the bounds are ignored. So two definitions with the
	/// same claim key but different rectangles count as close, yet they are not equal.
	/// </summary>
	public bool IsCloseTo(IPositionDefinition other) {
		if (other is not SlotPositionDefinition otherClaim) {
			return false;
		}
		return ClaimKey.Equals(otherClaim.ClaimKey);
	}

	public IBoundsDefinition WithBounds(Rectangle bounds) => new SlotPositionDefinition(ClaimKey, bounds);

	public SlotPositionDefinition WithClaimKey(PageSlotKey pageSlotKey) => new(pageSlotKey, Bounds);

	public sealed class Serializer : CompositeSerializer<SlotPositionDefinition> {
		protected override void Configure() {
			SkipConstructor = true;
			RegisterMember<PageSlotKey>(
				fieldNumber: 0u,
				memberName: nameof(ClaimKey)
			);
			RegisterMember<Rectangle>(
				fieldNumber: 1u,
				memberName: nameof(Bounds)
			);
		}
	}
}
