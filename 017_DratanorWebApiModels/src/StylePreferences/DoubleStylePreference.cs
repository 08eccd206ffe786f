/*
 * Immutable named style setting holding a single double, with value equality over the tag, the
 * name and the number.
 */
#nullable enable annotations
using System;
using System.Collections.Generic;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.StylePreferences
{
    public sealed class DoubleStylePreference : IStylePreference
    {
        /// <summary>
        /// Holds the same tag that Type returns; keep the two literals identical.
        /// </summary>
        internal const string c_type = "double-preference";

        public DoubleStylePreference(string name, double value)
        {
            // A null name throws ArgumentNullException, so Name is never null.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Value = value;
        }

        public string Name { get; }

        public string Type => "double-preference";

        public double Value { get; }

        public override bool Equals(object? obj) => obj is DoubleStylePreference other && Type == other.Type && Name == other.Name && Value == other.Value;

        public override int GetHashCode()
        {
            // Starts from a fixed seed and folds in the tag, the name and the value in that order;
            // reordering these steps changes every hash.
            int hashCode = 845937433;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Type);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<double>.Default.GetHashCode(Value);
            return hashCode;
        }
    }
}
