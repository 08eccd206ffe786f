using Dratanor.Serialization.Composites;

namespace Dratanor.Serialization;

/// <summary>
/// A serializer of members by field number, which a derived type's serializer builds on.
/// </summary>
public interface ICompositeSerializer : ISerializer
{
    IMessageFormat MessageFormat { get; }

    bool SkipConstructor { get; }

    bool IsRegisteredAsCollection { get; }

    object Initialize(object instance, MetaMessage message);

    void MigrateMessage(MetaMessage message);

    MetaMessage ReadMetaMessage(IReader reader, IReaderServices services);

    object RunCallbackAfterDeserialization(object instance);
}
