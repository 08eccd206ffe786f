/*
 * Immutable named style setting that holds an ordered list of RGBA colours, with each channel a
 * byte from 0 to 255. Equals compares the colours element by element in order, and the hash folds
 * them in in the same order, so reordering the list changes both.
 */
#nullable enable annotations
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.StylePreferences
{
    public sealed class ColorCollectionStylePreference : IStylePreference
    {
        internal const string c_type = "colorcollection-preference";

        public ColorCollectionStylePreference(string name, ImmutableArray<(byte Red, byte Green, byte Blue, byte Alpha)> colors)
        {
            // Name and colours are stored unchecked; a null Name hashes as 0 through
            // EqualityComparer.
            Name = name;
            Colors = colors;
        }

        public ImmutableArray<(byte Red, byte Green, byte Blue, byte Alpha)> Colors { get; }

        public string Name { get; }

        public string Type => "colorcollection-preference";

        public override bool Equals(object? obj) => obj is ColorCollectionStylePreference other && Type == other.Type && Name == other.Name && Colors.SequenceEqual(other.Colors);

        public override int GetHashCode()
        {
            int hashCode = 958495498;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Type);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            // A default array adds 0 and an empty one adds the seed 17; one colour hashing to 5
            // gives 17 * 31 + 5 = 532.
            hashCode = hashCode * -1521134295 + (Colors.IsDefault ? 0 : Colors.Aggregate(17, (h, c) => h * 31 + c.GetHashCode()));
            return hashCode;
        }
    }
}
