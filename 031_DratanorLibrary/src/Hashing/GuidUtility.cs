using System.Security.Cryptography;
using System.Text;

namespace Dratanor.Library.Hashing;

/// <summary>
///     A utilitiy class facilitating creation of deterministic GUIDs
/// </summary>
public static class GuidUtility
{
    /// <summary>
    ///     The DNS Guid.
    /// </summary>
    public static readonly Guid DnsNamespace = new("6ba7b810-9dad-11d1-80b4-00c04fd430c8");

    /// <summary>
    ///     The ISO Object ID Guid.
    /// </summary>
    public static readonly Guid IsoOidNamespace = new("6ba7b812-9dad-11d1-80b4-00c04fd430c8");

    /// <summary>
    ///     The URL Guid.
    /// </summary>
    public static readonly Guid UrlNamespace = new("6ba7b811-9dad-11d1-80b4-00c04fd430c8");

    /// <summary>
    ///     Creates a new version 5 Guid according to RFC 4122, using two Guids as the hashed input.
    ///     Version 5 indicates that the Guid is created using a SHA-1 hash.
    /// </summary>
    public static Guid CreateDeterministic(Guid first, Guid second)
    {
        // ToByteArray puts the first three fields in little-endian order; swapping gives the
        // network order the hash expects.
        var combinedGuidsArray = first.ToByteArray();
        SwapByteOrder(combinedGuidsArray);

        var secondByteArray = second.ToByteArray();
        SwapByteOrder(secondByteArray);

        byte[] hash;
        using (var algorithm = SHA1.Create())
        {
            // The output buffer is unused here, so the hash runs over first followed by second and
            // is read once TransformFinalBlock is done.
            algorithm.TransformBlock(combinedGuidsArray, 0, combinedGuidsArray.Length, null!, 0);
            algorithm.TransformFinalBlock(secondByteArray, 0, secondByteArray.Length);
            hash = algorithm.Hash!;
        }

        // most bytes from the hash are copied straight to the bytes of the new GUID (steps 5-7, 9, 11-12)
        var newGuid = new byte[16];
        Array.Copy(hash, 0, newGuid, 0, 16);

        // set the four most significant bits (bits 12 through 15) of the time_hi_and_version field to the appropriate 4-bit version number from Section 4.1.3 (step 8)
        newGuid[6] = (byte)(newGuid[6] & 0x0F | 5 << 4);

        // set the two most significant bits (bits 6 and 7) of the clock_seq_hi_and_reserved to zero and one, respectively (step 10)
        newGuid[8] = (byte)(newGuid[8] & 0x3F | 0x80);
        // Swaps back to little-endian because the Guid byte-array constructor reads its first
        // three fields that way.
        SwapByteOrder(newGuid);

        return new Guid(newGuid);
    }

    /// <summary>
    ///     Creates a new Guid according to RFC 4122, using the namespace and data to create a new unique version 5 Guid.
    ///     Version 5 indicates that the Guid is created using a SHA-1 hash.
    /// </summary>
    public static Guid Create(Guid namespaceId, string name)
    {
        return Create(namespaceId, name, 5);
    }

    /// <summary>
    ///     Creates a new Guid according to RFC 4122, using the namespace and data to create a new unique Guid.
    ///     Can create both version 3 and 5 guids, using the MD5 or SHA-1 algoritms respectively.
    /// </summary>
    public static Guid Create(Guid namespaceId, string name, int version)
    {
        // An empty name is allowed and still hashes the namespace on its own.
        if (name == null)
        {
            throw new ArgumentNullException(nameof(name));
        }

        // convert the name to a sequence of octets (as defined by the standard or conventions of its namespace) (step 3)
        // ASSUME: UTF-8 encoding is always appropriate
        switch (version)
        {
            case 3:
            case 5:
                var nameBytes = Encoding.UTF8.GetBytes(name);
                var namespaceBytes = namespaceId.ToByteArray();
                SwapByteOrder(namespaceBytes);

                byte[] hash;
                // Version 3 uses MD5 and version 5 uses SHA-1; both give at least 16 bytes, and
                // any extra SHA-1 bytes are dropped.
                using (HashAlgorithm algorithm = version == 3 ? MD5.Create() : SHA1.Create())
                {
                    algorithm.TransformBlock(namespaceBytes, 0, namespaceBytes.Length, null!, 0);
                    algorithm.TransformFinalBlock(nameBytes, 0, nameBytes.Length);
                    hash = algorithm.Hash!;
                }

                // most bytes from the hash are copied straight to the bytes of the new GUID (steps 5-7, 9, 11-12)
                var newGuid = new byte[16];
                Array.Copy(hash, 0, newGuid, 0, 16);

                // set the four most significant bits (bits 12 through 15) of the time_hi_and_version
                // field to the appropriate 4-bit version number from Section 4.1.3 (step 8)
                newGuid[6] = (byte)(newGuid[6] & 0x0F | version << 4);

                // set the two most significant bits (bits 6 and 7) of the
                // clock_seq_hi_and_reserved to zero and one, respectively (step 10)
                newGuid[8] = (byte)(newGuid[8] & 0x3F | 0x80);
                SwapByteOrder(newGuid);

                return new Guid(newGuid);

            default:
                throw new ArgumentOutOfRangeException(nameof(version), "version must be either 3 or 5.");
        }
    }

    /// <summary>
    /// Reverses the four-byte first field and the two two-byte fields, and leaves the last eight
    /// bytes as they are. Running it twice restores the input.
    /// </summary>
    internal static void SwapByteOrder(byte[] guid)
    {
        SwapBytes(guid, 0, 3);
        SwapBytes(guid, 1, 2);
        SwapBytes(guid, 4, 5);
        SwapBytes(guid, 6, 7);
    }

    private static void SwapBytes(byte[] guid, int left, int right)
    {
        (guid[left], guid[right]) = (guid[right], guid[left]);
    }
}
