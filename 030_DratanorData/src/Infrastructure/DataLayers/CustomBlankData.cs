namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
///     Represents a cell that has no data, but carries extra, custom data.
/// </summary>
public sealed record CustomBlankData : ICustomData
{
    /// <summary>
    ///     Contains the default instance of the <see cref="CustomBlankData"/> class.
    /// </summary>
    /// <remarks>
    ///     This static member can be used to avoid unnecessary allocations by reusing the existing
    ///     instance.
    /// </remarks>
    public static readonly CustomBlankData Instance = new();
}
