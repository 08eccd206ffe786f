/*
 * Immutable named style setting that offers a list of colour schemes and an optional key for the
 * default one. Equals covers the tag, name, default key and the schemes in order, and each scheme
 * is compared and hashed through its own Equals and GetHashCode.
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
    public sealed class ColorSchemeStylePreference : IStylePreference
    {
        internal const string c_type = "colorscheme-preference";

        /// <summary>
        /// Chains to the full constructor with no default scheme key.
        /// </summary>
        public ColorSchemeStylePreference(string name, ImmutableArray<IColorScheme> schemes) : this(name, schemes, null)
        { }

        public ColorSchemeStylePreference(string name, ImmutableArray<IColorScheme> schemes, Guid? defaultSchemeKey)
        {
            Name = name;
            Schemes = schemes;
            DefaultSchemeKey = defaultSchemeKey;
        }

        public Guid? DefaultSchemeKey { get; }

        public string Name { get; }

        public ImmutableArray<IColorScheme> Schemes { get; }

        public string Type => "colorscheme-preference";

        public override bool Equals(object? obj) => obj is ColorSchemeStylePreference other && Type == other.Type && Name == other.Name && DefaultSchemeKey == other.DefaultSchemeKey && Schemes.SequenceEqual(other.Schemes);

        public override int GetHashCode()
        {
            int hashCode = 545442494;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Type);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            // Schemes are hashed in order via EqualityComparer, which gives 0 for a null element;
            // a default array adds 0 and an empty one adds 17.
            hashCode = hashCode * -1521134295 + (Schemes.IsDefault ? 0 : Schemes.Aggregate(17, (h, s) => h * 31 + EqualityComparer<IColorScheme>.Default.GetHashCode(s)));
            return hashCode;
        }
    }
}
