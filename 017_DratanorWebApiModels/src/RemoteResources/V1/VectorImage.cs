using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.Converters.Newtonsoft;
using Newtonsoft.Json;
using Dratanor.WebApi.Models.RemoteResources.Primitives;

namespace Dratanor.WebApi.Models.RemoteResources.V1
{
    /// <summary>
    /// Immutable set of <see cref="VectorUnit"/> that together forms a vector-based graphical icon or image, that 
    /// can be exchanged between systems, typically over a web API or similar. 
    /// </summary>
    [JsonConverter(typeof(VectorImageConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(VectorImageConverter))]
    public sealed class VectorImage : IRemoteResource
    {
        /// <summary>
        /// Nothing is validated here; the units array is stored as given.
        /// </summary>
        public VectorImage(RemoteResourceType remoteResourceType, double height, double width, ImmutableArray<VectorUnit> units)
        {
            ResourceType = remoteResourceType;
            Height = height;
            Width = width;
            Units = units;
        }

        /// <summary>Height coordinate for the vector image.</summary>
        public double Height { get; }

        /// <inheritdoc />
        public RemoteResourceType ResourceType { get; }

        /// <inheritdoc cref="IRemoteResource.Schema"/>
        public string Schema => "urn:schemas-grunt:remoteresources.vectorimage.v1";

        /// <summary>Immutable array of <see cref="VectorUnit"/> that forms the icon or image. Rendered in order of appearance, i.e. 
        /// last element is rendered on top of other elements.</summary>
        public ImmutableArray<VectorUnit> Units { get; }

        /// <summary>Width of the resource.</summary>
        public double Width { get; }

        #region Equality members

        /// <exclude />
        public override bool Equals(object? obj)
        {
            // ResourceType is not part of equality, so two images that differ only in resource
            // type compare equal.
            var vImage = obj as VectorImage;
            // Units are compared in order, matching the render order where later units draw on
            // top.
            return vImage != null
                   && Schema == vImage.Schema
                   && Height == vImage.Height
                   && Width == vImage.Width
                   && Units.SequenceEqual(vImage.Units);
        }

        /// <exclude />
        public override int GetHashCode()
        {
            // Only the constant schema feeds the hash, so every image hashes alike; this stays
            // consistent with Equals but gives no spread.
            var hashCode = 997318305;
            hashCode = hashCode + EqualityComparer<string>.Default.GetHashCode(Schema);
            return hashCode;
        }

        #endregion
    }
}
