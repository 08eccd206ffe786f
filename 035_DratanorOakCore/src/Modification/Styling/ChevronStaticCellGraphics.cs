/*
 * Describes a chevron cell graphic by its shape direction alone. Equality and hash code both come
 * from that direction, so two instances with the same direction act as the same key.
 */
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling
{
	public sealed class ChevronStaticCellGraphics : IStaticCellGraphics, IEquatable<ChevronStaticCellGraphics>
	{
		public ChevronStaticCellGraphics(ShapeDirection direction) {
			Direction = direction;
		}

		public ShapeDirection Direction { get; }

		public bool Equals(ChevronStaticCellGraphics? other) => other is not null && this.Direction == other.Direction;

		/// <inheritdoc />
		public override bool Equals(object? obj) => obj is ChevronStaticCellGraphics other && this.Equals(other);

		/// <inheritdoc />
		public override int GetHashCode() => this.Direction.GetHashCode();

		public sealed class Serializer : CompositeSerializer<ChevronStaticCellGraphics>
		{
			protected override void Configure() {
				this.SkipConstructor = true;

				// Direction is the only serialized member, at index 0; it is filled without
				// running the constructor.
				this.RegisterMember<ShapeDirection>(0, nameof(Direction));
			}
		}
	}
}
