using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models.RemoteResources
{
    /// <summary>
    /// One remote resource with its identifier and the name shown to the user.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(RemoteResourceResultConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(RemoteResourceResultConverter))]
    public sealed class RemoteResourceResult
    {
        public RemoteResourceResult(string identifier, string friendlyName, IRemoteResource remoteResource)
        {
            Identifier = identifier;
            FriendlyName = friendlyName;
            RemoteResource = remoteResource;
        }

        public string FriendlyName { get; }

        public string Identifier { get; }

        public IRemoteResource RemoteResource { get; }

        public override bool Equals(object? obj)
            => obj is RemoteResourceResult other && Identifier == other.Identifier && FriendlyName == other.FriendlyName
               && Equals(RemoteResource, other.RemoteResource);

        public override int GetHashCode() => Identifier?.GetHashCode() ?? 0;
    }
}
