namespace Dratanor.Serialization.Conversion;

/// <summary>
/// Converts integers to and from bytes in the byte order of the derived converter.
/// </summary>
public abstract class EndianBitConverter
{
    public abstract Endianness Endianness { get; }

    public abstract bool IsLittleEndian();

    protected abstract void CopyBytesImpl(long value, int bytes, byte[] buffer, int index);

    protected abstract long FromBytes(byte[] buffer, int startIndex, int bytesToConvert);
}
