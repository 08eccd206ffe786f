/*
 * Converts between long values and byte runs with the most significant byte first, supplying the
 * byte-order steps for EndianBitConverter.
 */
namespace Dratanor.Serialization.Conversion;

/// <summary>
/// Equivalent to BitConverter, but with either endianness.
/// </summary>
public sealed class BigEndianBitConverter : EndianBitConverter
{
    /// <inheritdoc />
    public sealed override Endianness Endianness => Endianness.BigEndian;

    /// <inheritdoc />
    protected override void CopyBytesImpl(long value, int bytes, byte[] buffer, int index)
    {
        // Bytes are filled from the last slot backwards. For value 0x0102, bytes 2 and index 0,
        // the loop stores 0x02 at buffer[1] and then 0x01 at buffer[0].
        int endIndex = (index + bytes) - 1;
        for (var i = 0; i < bytes; i++)
        {
            buffer[endIndex - i] = unchecked((byte)(value & 0xFF));
            value >>= 8;
        }
    }

    /// <inheritdoc />
    protected override long FromBytes(byte[] buffer, int startIndex, int bytesToConvert)
    {
        var ret = 0L;
        for (var i = 0; i < bytesToConvert; i++)
        {
            // Each byte shifts earlier ones left, so bytes 0x01, 0x02 give 0x0102.
            ret = (ret << 8) | buffer[startIndex + i];
        }

        return ret;
    }

    /// <inheritdoc />
    public sealed override bool IsLittleEndian()
    {
        return false;
    }
}
