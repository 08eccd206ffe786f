namespace Dratanor.WebApi.Models.StylePreferences
{
    /// <summary>
    /// A style preference of a type this client does not know.
    /// </summary>
    public sealed class UnknownStylePreference : IStylePreference
    {
        public string Name => null;

        public string Type => "unknown";

        public override bool Equals(object? obj) => obj is UnknownStylePreference;

        public override int GetHashCode() => 0;
    }
}
