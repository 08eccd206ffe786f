using System;
using Dratanor.Library.Conversion;

namespace Dratanor.Library.Cryptography;

/// <summary>
/// The 128-bit MurmurHash3 (x64) of bytes under a seed: fast and stable across runs and machines,
/// but not secure. The hash itself comes from the HashDepot package.
/// </summary>
public sealed class MurmurHash3
{
    private readonly uint _seed;

    public MurmurHash3(uint seed = 0)
    {
        _seed = seed;
    }

    /// <summary>The 16 bytes of the hash.</summary>
    public byte[] ComputeHash(byte[] bytes) => ComputeHash(bytes.AsSpan());

    public byte[] ComputeHash(ReadOnlySpan<byte> bytes) => HashDepot.MurmurHash3.Hash128(bytes, _seed);

    /// <summary>The hash as 32 hexadecimal digits.</summary>
    public string ComputeStringHash(ReadOnlySpan<byte> bytes) => HexConverter.ToHex(ComputeHash(bytes), "");
}
