using System.Buffers;

namespace Dratanor.Serialization;

/// <summary>
/// The byte buffers of the binary reader and writer, taken from and given back to a shared pool.
/// </summary>
internal static class BufferPool
{
    private const int c_defaultBufferSize = 1024;

    internal static byte[] GetNextAvailableBuffer() => ArrayPool<byte>.Shared.Rent(c_defaultBufferSize);

    internal static void ReleaseBufferToPool(ref byte[] buffer)
    {
        if (buffer is null)
        {
            return;
        }

        ArrayPool<byte>.Shared.Return(buffer);
        buffer = null!;
    }

    /// <summary>
    /// The length a buffer grows to so that it holds <paramref name="required"/> bytes: doubled
    /// until it fits.
    /// </summary>
    internal static int GetGrownLength(int currentLength, int required)
    {
        long length = Math.Max(currentLength, c_defaultBufferSize);
        while (length < required)
        {
            length *= 2;
        }

        return (int)Math.Min(length, Array.MaxLength);
    }

    /// <summary>
    /// Replaces the buffer by one that holds at least <paramref name="toFitAtLeastBytes"/> bytes,
    /// with the <paramref name="copyLength"/> bytes from <paramref name="shiftByBytes"/> on moved to
    /// its start.
    /// </summary>
    internal static void ResizeAndCopy(ref byte[] buffer, int toFitAtLeastBytes, int shiftByBytes, int copyLength)
    {
        var grown = ArrayPool<byte>.Shared.Rent(GetGrownLength(buffer.Length, toFitAtLeastBytes));
        Buffer.BlockCopy(buffer, shiftByBytes, grown, 0, copyLength);
        ReleaseBufferToPool(ref buffer);
        buffer = grown;
    }
}
