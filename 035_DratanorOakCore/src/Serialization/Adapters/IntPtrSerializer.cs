/*
 * Stores a native-sized pointer as one fixed-width 64-bit integer. Write widens it with ToInt64,
 * and Read rebuilds the IntPtr from the long it reads and wraps it in a SimpleMetaObject.
 */
using Dratanor.Serialization;
using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Oak.Core.Serialization.Adapters;

public sealed class IntPtrSerializer : ISerializer<IntPtr>
{
    public WireType WireType => WireType.Fixed64;

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        long number = reader.ReadInt64(Int64EncodingHint.Fixed);

        var result = new IntPtr(number);

        return new SimpleMetaObject(result);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        IntPtr result = (IntPtr)value;

        long number = result.ToInt64();

        writer.WriteInt64(number, Int64EncodingHint.Fixed);
    }
}
