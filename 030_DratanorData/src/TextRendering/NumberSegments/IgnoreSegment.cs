namespace Dratanor.Data.TextRendering.NumberSegments;

/// <summary>
/// A null segment that represents the result of a succesful parse with a result to be ignored.
/// </summary>
public sealed record IgnoreSegment : INumberParsingSegment
{
    /// <summary>
    /// Shared instance; records compare by value, so one copy is enough.
    /// </summary>
    public static readonly IgnoreSegment Instance = new();
}
