/*
 * Holds a named sequence of four-byte color tuples as a style preference with a fixed type tag,
 * and gives it value equality over name and colors.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.WebApi.Models.StylePreferences
{
    public sealed class CustomColorSchemePreference : IStylePreference
    {
        public CustomColorSchemePreference(
            string name,
            ImmutableArray<(byte, byte, byte, byte)> colors)
        {
            Name = name;
            Colors = colors;
        }                  
        public ImmutableArray<(byte, byte, byte, byte)> Colors { get; }

        public string Name { get; }

        public string Type { get => "customcolorscheme-preference"; }

        public override bool Equals(object obj)
        {
            // Colors are compared element by element in order, so the same colors in a different
            // order make two preferences unequal.
            return obj is CustomColorSchemePreference preference &&
                   Type == preference.Type &&
                   Name == preference.Name &&
                   Colors.SequenceEqual(preference.Colors);
        }

        public override int GetHashCode()
        {
            var hashCode = 958495498;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Type);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            // A default array is skipped, leaving only the type and name in the hash; otherwise
            // each color is folded in with the same multiply-and-add step.
            if (!Colors.IsDefault)
            {
                foreach (var color in Colors)
                {
                    hashCode = hashCode * -1521134295 + color.GetHashCode();
                }
            }
            return hashCode;
        }
    }
}
