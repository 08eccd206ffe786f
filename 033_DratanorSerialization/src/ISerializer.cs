using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization;

/// <summary>
/// Writes values of one type and reads them back as meta objects.
/// </summary>
public interface ISerializer
{
    WireType WireType { get; }

    IMetaObject Read(IReader reader, IReaderServices services);

    void Write(object value, IWriter writer, IWriterServices services);
}

/// <summary>
/// A serializer for values of <typeparamref name="T"/>.
/// </summary>
public interface ISerializer<T> : ISerializer
{
}
