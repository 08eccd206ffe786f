/*
 * A named group of color schemes compared by content, with a serializer that writes Name and
 * ColorSchemes.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Theming
{
	public sealed class ColorSchemeGroup : IDataEquatable<ColorSchemeGroup>
	{
		public ColorSchemeGroup(string name, ImmutableArray<IColorScheme> colorSchemes)
		{
			Name = name ?? throw new ArgumentNullException(nameof(name));
			ColorSchemes = colorSchemes;
		}

		public ImmutableArray<IColorScheme> ColorSchemes { get; }
		public string Name { get; }

		/// <summary>
		/// A null other returns false. Otherwise the names must match exactly and the schemes must
		/// be data-equal element by element, in order.
		/// </summary>
		public bool IsDataEqual(ColorSchemeGroup other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other == null)
				return false;

			return
				other.Name == Name &&
				other.ColorSchemes.IsSequenceDataEqual(ColorSchemes);
		}

		public sealed class Serializer : CompositeSerializer<ColorSchemeGroup>
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				// The tags 0 and 1 follow the pattern of SharedColorScheme's serializer, where a
				// retired tag 0 is registered as obsolete rather than reused.
				RegisterMember<string>(0, nameof(ColorSchemeGroup.Name));
				RegisterMember<ImmutableArray<IColorScheme>>(1, nameof(ColorSchemeGroup.ColorSchemes));
			}
		}
	}
}
