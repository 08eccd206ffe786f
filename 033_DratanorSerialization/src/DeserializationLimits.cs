namespace Dratanor.Serialization;

/// <summary>
/// Resource limits enforced while deserializing. The defaults enforce no limits,
/// preserving legacy behavior; untrusted input should use <see cref="Untrusted"/>.
/// </summary>
public sealed record DeserializationLimits(
    int MaxDepth = int.MaxValue,
    int MaxMaterializationDepth = int.MaxValue,
    long MaxNodes = long.MaxValue,
    long MaxAllocatedBytes = long.MaxValue,
    bool RequireSeekableStream = false)
{

    /// <summary>
    /// Gets limits that enforce nothing.
    /// </summary>
    public static DeserializationLimits Unbounded { get; } = new();

    /// <summary>Gets preset limits appropriate for untrusted input.</summary>
    public static DeserializationLimits Untrusted { get; } = new(
        MaxDepth: 256,
        MaxMaterializationDepth: 256,
        MaxNodes: 2_000_000,
        MaxAllocatedBytes: 134217728,
        RequireSeekableStream: true);

    /// <summary>Gets a value indicating whether these limits enforce no bounds at all.</summary>
    public bool IsUnbounded => Equals(Unbounded);
}
