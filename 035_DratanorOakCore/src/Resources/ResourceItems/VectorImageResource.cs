/*
 * Holds a named vector geometry as an image resource, identified by its key. It can be serialized
 * as a composite of key, name and geometry.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.VectorPath;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Resources.ResourceItems;

public class VectorImageResource : IImageResource, IDataEquatable<IResourceItem>
{
    public VectorImageResource(ResourceItemKey key, string name, MultiPathGeometry geometry)
    {
        Key = key;
        Name = name;
        Geometry = geometry;
    }

    public MultiPathGeometry Geometry { get; }

    public ResourceItemKey Key { get; }

    public string Name { get; }

    /// <summary>
    /// Data equality looks only at Key. Two vector images with the same key but a different name or
    /// geometry count as equal, and any resource of another type does not.
    /// </summary>
    public bool IsDataEqual(IResourceItem? other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(other, this))
        {
            return true;
        }

        return other is VectorImageResource vectorImageResource && Key == vectorImageResource.Key;
    }

    public sealed class Serializer : CompositeSerializer<VectorImageResource>
    {
        protected override void Configure()
        {
            // Members are stored by index, so the order Key, Name, Geometry must stay fixed for
            // stored data.
            SkipConstructor = true;
            RegisterMember<ResourceItemKey>(0, nameof(VectorImageResource.Key));
            RegisterMember<string>(1, nameof(VectorImageResource.Name));
            RegisterMember<MultiPathGeometry>(2, nameof(VectorImageResource.Geometry));
        }
    }
}
