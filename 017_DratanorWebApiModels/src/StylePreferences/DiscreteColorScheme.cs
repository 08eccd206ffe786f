/*
 * Immutable colour scheme identified by a GUID key and a name, holding a fixed, ordered list of
 * RGBA colours. ColorSchemeConverter writes this scheme kind in full, and two schemes are equal
 * when the key, the name and the colours in order all match.
 */
#nullable enable annotations
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.CodeDom.Compiler;
using System.Linq;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.StylePreferences
{
    public sealed class DiscreteColorScheme : IColorScheme
    {
        /// <summary>
        /// Matches the "discrete-colorscheme" tag that ColorSchemeConverter reads and writes.
        /// </summary>
        internal const string c_type = "discrete-colorscheme";

        public DiscreteColorScheme(Guid key, string name, ImmutableArray<(byte Red, byte Green, byte Blue, byte Alpha)> colors)
        {
            Key = key;
            Name = name;
            Colors = colors;
        }

        public ImmutableArray<(byte Red, byte Green, byte Blue, byte Alpha)> Colors { get; }

        public Guid Key { get; }

        public string Name { get; }

        public override bool Equals(object? obj) => obj is DiscreteColorScheme other && Key == other.Key && Name == other.Name && Colors.SequenceEqual(other.Colors);

        public override int GetHashCode()
        {
            int hashCode = 8686768;
            hashCode = hashCode * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(Key);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            // A default colour array adds 0 and an empty one adds 17.
            hashCode = hashCode * -1521134295 + (Colors.IsDefault ? 0 : Colors.Aggregate(17, (h, c) => h * 31 + c.GetHashCode()));
            return hashCode;
        }
    }
}
