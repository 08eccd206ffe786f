using System;

namespace Dratanor.WebApi.Models.StylePreferences
{
    /// <summary>
    /// A colour scheme of a type this client does not know.
    /// </summary>
    public sealed class UnknownColorScheme : IColorScheme
    {
        public Guid Key => Guid.Empty;

        public string Name => null;

        public override bool Equals(object? obj) => obj is UnknownColorScheme;

        public override int GetHashCode() => 0;
    }
}
