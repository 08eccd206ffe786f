using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using Dratanor.WebApi.Models.RemoteResources.Primitives;

namespace Dratanor.WebApi.Models.RemoteResources
{
    /// <summary>
    /// The resources a search found, in the order the server gave them.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(RemoteResourceQueryResultConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(RemoteResourceQueryResultConverter))]
    public sealed class RemoteResourceQueryResult
    {
        public RemoteResourceQueryResult(ImmutableArray<(string Identifier, string FriendlyName, RemoteResourceType Type)> resources)
        {
            Resources = resources;
        }

        public ImmutableArray<(string Identifier, string FriendlyName, RemoteResourceType Type)> Resources { get; }

        public override bool Equals(object? obj) => obj is RemoteResourceQueryResult other && Resources.SequenceEqual(other.Resources);

        public override int GetHashCode() => Resources.Length;
    }
}
