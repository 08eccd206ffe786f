using System;
using System.Text;

namespace Dratanor.Library.Conversion;

/// <summary>
/// Bytes to and from upper-case hexadecimal text, two digits a byte.
/// </summary>
public static class HexConverter
{
    private const string Digits = "0123456789ABCDEF";

    public static string ToHex(this byte[] bytes) => ToHex(bytes, "");

    /// <summary>The separator goes between bytes: { 0x0A, 0xFF } with "-" gives "0A-FF".</summary>
    public static string ToHex(ReadOnlySpan<byte> bytes, string separator)
    {
        var sb = new StringBuilder(bytes.Length * (2 + separator.Length));
        for (int i = 0; i < bytes.Length; i++)
        {
            if (i > 0) sb.Append(separator);
            sb.WriteHex(bytes.Slice(i, 1));
        }
        return sb.ToString();
    }

    public static StringBuilder WriteHex(this StringBuilder sb, ReadOnlySpan<byte> bytes)
    {
        foreach (var b in bytes)
            sb.Append(Digits[b >> 4]).Append(Digits[b & 0xF]);
        return sb;
    }

    /// <summary>Reads two digits a byte, in either case; an odd length or a non-digit throws FormatException.</summary>
    public static byte[] FromHex(string hex) => Convert.FromHexString(hex);
}
