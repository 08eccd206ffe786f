using System;
using System.Linq;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using Dratanor.WebApi.Models.RemoteResources.Primitives;

namespace Dratanor.WebApi.Models.RemoteResources.V1
{
    /// <summary>
    /// An encoded image (JPEG or PNG) as a remote resource.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(MediaContentConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(MediaContentConverter))]
    public sealed class MediaContent : IRemoteResource
    {
        public MediaContent(RemoteResourceType resourceType, MediaType type, byte[] bytes)
        {
            ResourceType = resourceType;
            Type = type;
            Bytes = bytes;
        }

        public byte[] Bytes { get; }

        public RemoteResourceType ResourceType { get; }

        public string Schema => Schemas.c_schemaMediaContentV1;

        public MediaType Type { get; }

        public override bool Equals(object? obj)
            => obj is MediaContent other && ResourceType == other.ResourceType && Type == other.Type
               && (Bytes ?? Array.Empty<byte>()).SequenceEqual(other.Bytes ?? Array.Empty<byte>());

        public override int GetHashCode() => HashCode.Combine(ResourceType, Type);
    }
}
