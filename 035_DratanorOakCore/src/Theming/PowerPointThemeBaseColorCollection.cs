/*
 * Stores a theme background color and exactly ten base colors indexed by ThemeBaseIndex, with
 * value equality and a nested serializer. The constructor enforces the count of ten. Default pairs
 * white with a built-in ten-color palette. WithBackgroundColor returns a new instance reusing the
 * same base color array.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public sealed class PowerPointThemeBaseColorCollection : IEquatable<PowerPointThemeBaseColorCollection>
{
	private readonly ImmutableArray<Color> _baseColors;

	public static PowerPointThemeBaseColorCollection Default()
		=> new(Colors.White, [.. DefaultColors()]);

	public PowerPointThemeBaseColorCollection(Color backgroundColor, ImmutableArray<Color> baseColors)
	{
		if (baseColors.Length != 10)
		{
			throw new ArgumentException("There must be exactly 10 base colors", nameof(baseColors));
		}

		BackgroundColor = backgroundColor;
		_baseColors = baseColors;
	}

	public Color BackgroundColor { get; }

	/// <summary>
	/// The enum is cast straight to an int position, so only values 0 through 9 are valid; any
	/// other value makes the ImmutableArray indexer throw IndexOutOfRangeException.
	/// </summary>
	public Color this[ThemeBaseIndex baseIndex]
		=> _baseColors[(int)baseIndex];

	private static IEnumerable<Color> DefaultColors()
		=>
		[
			Color.FromString("#000000"),
			Color.FromString("#FFFFFF"),
			Color.FromString("#0F5969"),
			Color.FromString("#F7FAFC"),
			Color.FromString("#0A3C47"),
			Color.FromString("#1C7487"),
			Color.FromString("#39A3BA"),
			Color.FromString("#4A5568"),
			Color.FromString("#A0AEC0"),
			Color.FromString("#E2E8F0"),
		];

	public bool Equals(PowerPointThemeBaseColorCollection? other)
	{
		if (other == null)
		{
			return false;
		}

		if (ReferenceEquals(this, other))
		{
			return true;
		}

		// Base colors are compared in order, so the same colors in a different order are not
		// equal.
		return
			_baseColors.SequenceEqual(other._baseColors) &&
			BackgroundColor.Equals(other.BackgroundColor);
	}

	public override bool Equals(object? obj)
		=> obj is PowerPointThemeBaseColorCollection other && Equals(other);

	/// <summary>
	/// Hashes only the first base color; equal collections always share it, which keeps the hash
	/// consistent with Equals.
	/// </summary>
	public override int GetHashCode()
		=> _baseColors[0].GetHashCode();

	public PowerPointThemeBaseColorCollection WithBackgroundColor(Color backgroundColor)
		=> new(backgroundColor, _baseColors);

	public sealed class Serializer : CompositeSerializer<PowerPointThemeBaseColorCollection>
	{
		/// <summary>
		/// The base color array is registered under member id 0 and the background under id 1.
		/// </summary>
		protected override void Configure()
		{
			base.SkipConstructor = true;
			base.RegisterMember<ImmutableArray<Color>>(0u, "_baseColors");
			base.RegisterMember<Color>(1u, "BackgroundColor");
		}

		protected override void Migrate(IMigrationMessage message)
		{
			// Data that lacks member 1 gets white as its background, the same background Default
			// uses.
			message.SetMigrationDefaultValue(1u, Colors.White);
		}
	}
}
