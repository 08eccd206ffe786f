/*
 * Immutable named style setting for a single RGBA colour, with each channel a byte from 0 to 255.
 * Two instances are equal only when the name and all four channels match, and the hash mixes the
 * same fields in the fixed order tag, name, red, green, blue, alpha.
 */
#nullable enable annotations
using System;
using System.Collections.Generic;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.StylePreferences
{
    public sealed class ColorStylePreference : IStylePreference
    {
        /// <summary>
        /// Holds the same tag that Type returns; keep the two literals identical.
        /// </summary>
        internal const string c_type = "color-preference";

        public ColorStylePreference(string name, byte red, byte green, byte blue, byte alpha)
        {
            // A null name throws ArgumentNullException, so Name is never null.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        public byte Alpha { get; }

        public byte Blue { get; }

        public byte Green { get; }

        public string Name { get; }

        public byte Red { get; }

        public string Type => "color-preference";

        public override bool Equals(object? obj) => obj is ColorStylePreference other && Type == other.Type && Name == other.Name && Red == other.Red && Green == other.Green && Blue == other.Blue && Alpha == other.Alpha;

        public override int GetHashCode()
        {
            // Each step multiplies the running value and adds the next field's hash, so changing
            // the field order changes every hash.
            int hashCode = 897767429;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Type);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(Red);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(Green);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(Blue);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte>.Default.GetHashCode(Alpha);
            return hashCode;
        }
    }
}
