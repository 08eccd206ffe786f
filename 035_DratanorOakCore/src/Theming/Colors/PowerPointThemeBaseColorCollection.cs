/*
 * Holds a theme's background color and exactly ten base colors indexed by ThemeBaseIndex.
 * Instances do not change: WithBackgroundColor builds a new collection that reuses the same
 * base-color array. Equality compares the background and all ten colors in order. The nested
 * Serializer stores the base colors as member 0 and the background as member 1. Because
 * SkipConstructor is set, the ten-color check does not run when reading serialized data.
 */
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Theming.Colors
{
    public sealed class PowerPointThemeBaseColorCollection : IEquatable<PowerPointThemeBaseColorCollection>
    {
        private readonly ImmutableArray<Color> _baseColors;

        public PowerPointThemeBaseColorCollection(Color backgroundColor, ImmutableArray<Color> baseColors)
        {
            // Lookups through the indexer depend on this count, since any ThemeBaseIndex cast to
            // int is used as a direct array position.
            if (baseColors.Length != 10)
            {
                throw new ArgumentException("There must be exactly 10 base colors", nameof(baseColors));
            }

            BackgroundColor = backgroundColor;
            _baseColors = baseColors;
        }

        public Color BackgroundColor { get; }

        public Color this[ThemeBaseIndex baseIndex] => _baseColors[(int)baseIndex];

        private static ImmutableArray<Color> DefaultColors()
        {
            // Ten entries in index order, so they satisfy the constructor's count check when
            // Default is built.
            Color[] baseColors = 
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

            return [.. baseColors];
        }

        public bool Equals(PowerPointThemeBaseColorCollection other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // SequenceEqual compares element by element, so the same colors in a different order
            // are not equal.
            return _baseColors.SequenceEqual(other._baseColors) &&
                BackgroundColor.Equals(other.BackgroundColor);
        }

        public override bool Equals(object obj)
        {
            return obj is PowerPointThemeBaseColorCollection baseColors && Equals(baseColors);
        }

        public override int GetHashCode()
        {
            // Hashing only the first color still agrees with Equals, because equal collections
            // share that color; collections that differ only in later colors or the background
            // share a hash.
            return _baseColors[0].GetHashCode();
        }

        public PowerPointThemeBaseColorCollection WithBackgroundColor(Color backgroundColor)
        {
            return new PowerPointThemeBaseColorCollection(backgroundColor, _baseColors);
        }

        public static PowerPointThemeBaseColorCollection Default { get; } = new PowerPointThemeBaseColorCollection(global::Grunt.Chromatics.Colors.White, DefaultColors());

        public sealed class Serializer : CompositeSerializer<PowerPointThemeBaseColorCollection>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                // The private field is registered by its literal name, so renaming _baseColors
                // changes which member this registration refers to.
                RegisterMember<ImmutableArray<Color>>(0, "_baseColors");
                RegisterMember<Color>(1, nameof(BackgroundColor));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Data written before member 1 existed gets a White background, the same as
                // Default.
                message.SetMigrationDefaultValue(1, global::Grunt.Chromatics.Colors.White);
            }
        }
    }
}
