/*
 * Describes an icon cell graphic by an IconKey. Equality and hash code come from that key's own
 * Equals and GetHashCode. Null compares unequal. The serializer restores Icon as member 0 without
 * running the constructor.
 */
using System;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling
{
	public sealed class IconStaticCellGraphics : IStaticCellGraphics, IEquatable<IconStaticCellGraphics>
	{
		public IconStaticCellGraphics(IconKey icon) {
			Icon = icon;
		}

		public IconKey Icon { get; }

		public bool Equals(IconStaticCellGraphics? other) {
			if (other is not null) {

				return Icon.Equals(other.Icon);
			}

			return false;
		}

		/// <inheritdoc />
		public override bool Equals(object? obj) => obj is IconStaticCellGraphics other && Equals(other);

		/// <inheritdoc />
		public override int GetHashCode() => Icon.GetHashCode();

		public sealed class Serializer : CompositeSerializer<IconStaticCellGraphics>
		{
			protected override void Configure() {
				this.SkipConstructor = true;

				this.RegisterMember<IconKey>(0, nameof(Icon));
			}
		}
	}
}
