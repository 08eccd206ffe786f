using Dratanor.Serialization.MetaObjects;
using Dratanor.Serialization.Resolvers;

namespace Dratanor.Serialization.References;

/// <summary>
/// Reads the objects that are written out of band, behind reference pointers.
/// </summary>
public interface IObjectReader
{
    void ReadAll(IReader reader);

    IMetaObject? ReadObject(ObjectHeader header, DynamicResolver resolver);

    IMetaObject? ReadObject(ObjectHeader header, ISerializer serializer);

    bool TryGetDynamicType(uint key, out DynamicType? dynamicType);
}
