/*
 * Identifies a color scheme by a resource item key and can still read older data that stored a
 * legacy Key. The serializer keeps the legacy value in slot 0 and the current key in slot 1.
 * Migrate fills slot 1 from the legacy key's bytes only when slot 1 was not written. Data equality
 * compares only the resource key.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Functional;
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Resources;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Modification
{
	public sealed class ColorSchemeKey : IChartColorKey
	{
		[Obsolete]
		public ColorSchemeKey(Key legacyKey)
		{
			// The legacy key's byte representation is copied into an immutable byte array, and a
			// resource item key is built from those bytes. Migrate performs the same conversion.
			Key=legacyKey.ByteRepresentation
				.ToArray()
				.Pipe(bytes => ImmutableByteArray.Create(bytes))
				.Pipe(bytes => ResourceItemKey.Create(bytes));
		}

		public sealed class Serializer : CompositeSerializer<ColorSchemeKey>
		{
			protected override void Configure()
			{
				SkipConstructor=true;

				RegisterMigration<Key>(0);
				RegisterMember<ResourceItemKey>(1, nameof(ColorSchemeKey.Key));
			}

			protected override void Migrate(IMigrationMessage message)
			{
				// Data that stores slot 1 explicitly keeps its resource key untouched, and the
				// legacy value in slot 0 is ignored for it.
				if (!message.IsExplicitlySet(1))
				{
					var legacyKey=message.GetMemberValue<Key>(0);
					var immutable=legacyKey.ByteRepresentation
						.ToArray()
						.Pipe(bytes => ImmutableByteArray.Create(bytes))
						.Pipe(bytes => ResourceItemKey.Create(bytes));

					message.OverwriteValue(1, immutable);
				}
			}
		}

		public ColorSchemeKey(ResourceItemKey key)
		{
			Key=key;
		}

		public ResourceItemKey Key { get; }

		public bool IsDataEqual(IChartColorKey other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (!(other is ColorSchemeKey cs))
				return false;

			return Key==cs.Key;
		}
	}
}
