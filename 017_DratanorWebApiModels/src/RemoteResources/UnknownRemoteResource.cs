using Dratanor.WebApi.Models.RemoteResources.Primitives;

namespace Dratanor.WebApi.Models.RemoteResources
{
    /// <summary>
    /// A resource whose schema this client does not know.
    /// </summary>
    public sealed class UnknownRemoteResource : IRemoteResource
    {
        public RemoteResourceType ResourceType => RemoteResourceType.Unknown;

        public string Schema => Schemas.c_schemaUnknown;

        public override bool Equals(object? obj) => obj is UnknownRemoteResource;

        public override int GetHashCode() => 0;
    }
}
