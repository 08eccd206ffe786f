using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Resolvers;

/// <summary>
/// A serializer whose empty values are written as an empty reference, with no object body.
/// </summary>
public interface IEmptyValueSerializer
{
    bool IsEmpty(object value);

    IMetaObject CreateEmpty();
}
