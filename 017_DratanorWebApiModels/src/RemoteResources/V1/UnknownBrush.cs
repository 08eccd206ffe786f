namespace Dratanor.WebApi.Models.RemoteResources.V1
{
    /// <summary>
    /// A brush of a type this client does not know.
    /// </summary>
    public sealed class UnknownBrush : IBrush
    {
        public override bool Equals(object? obj) => obj is UnknownBrush;

        public override int GetHashCode() => 0;
    }
}
