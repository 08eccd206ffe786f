/*
 * Describes a flag cell graphic identified by one Key. Equality and hash code rest entirely on
 * that key. The serializer restores the key as member 0 without calling the constructor.
 */
using System;
using Dratanor.Library.Serializable.References;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling
{
	public sealed class FlagStaticCellGraphics : IStaticCellGraphics, IEquatable<FlagStaticCellGraphics>
	{
		public FlagStaticCellGraphics(Key flagKey) {
			FlagKey = flagKey;
		}

		public Key FlagKey { get; }

		/// <summary>
		/// Compared with the == operator that Key defines, not by reference to this instance.
		/// </summary>
		public bool Equals(FlagStaticCellGraphics? other) => other is not null && this.FlagKey == other.FlagKey;

		/// <inheritdoc />
		public override bool Equals(object? obj) => obj is FlagStaticCellGraphics other && this.Equals(other);

		/// <inheritdoc />
		public override int GetHashCode() => this.FlagKey.GetHashCode();

		public sealed class Serializer : CompositeSerializer<FlagStaticCellGraphics>
		{
			protected override void Configure() {
				this.SkipConstructor = true;

				this.RegisterMember<Key>(0, nameof(FlagKey));
			}
		}
	}
}
