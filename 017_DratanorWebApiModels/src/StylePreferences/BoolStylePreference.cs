/*
 * Immutable named on/off style setting with value semantics: Equals and GetHashCode both cover the
 * type tag, name and flag, so two instances built from the same arguments compare equal and hash
 * alike.
 */
#nullable enable annotations
using System;
using System.Collections.Generic;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.StylePreferences
{
    public sealed class BoolStylePreference : IStylePreference
    {
        /// <summary>
        /// Holds the same tag that Type returns; keep the two literals identical.
        /// </summary>
        internal const string c_type = "bool-preference";

        public BoolStylePreference(string name, bool value)
        {
            // A null name throws ArgumentNullException here, so Name is never null afterwards.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Value = value;
        }

        public string Name { get; }

        public string Type => "bool-preference";

        public bool Value { get; }

        public override bool Equals(object? obj) => obj is BoolStylePreference other && Type == other.Type && Name == other.Name && Value == other.Value;

        public override int GetHashCode()
        {
            int hashCode = 839473843;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Type);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(Value);
            return hashCode;
        }
    }
}
