using System.IO;
using System.Text;

namespace Dratanor.Library.Extensions;

public static class MemoryStreamExtensions
{
    /// <summary>
    /// The bytes written so far, read in place without a copy; valid until the stream is written
    /// again.
    /// </summary>
    public static ReadOnlySpan<byte> AsSpan(this MemoryStream stream) => stream.GetBuffer().AsSpan(0, (int)stream.Length);

    /// <summary>
    /// The bytes written so far, decoded as text.
    /// </summary>
    public static string GetString(this MemoryStream stream, Encoding encoding) => encoding.GetString(stream.AsSpan());
}
