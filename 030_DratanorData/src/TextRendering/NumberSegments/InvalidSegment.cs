namespace Dratanor.Data.TextRendering.NumberSegments;

/// <summary>
/// A value segment that represents an invalid state, usually the result of a parse failure.
/// </summary>
public sealed record InvalidSegment : INumberParsingSegment
{
    /// <summary>
    /// Shared instance; records compare by value, so one copy is enough.
    /// </summary>
    public static readonly InvalidSegment Instance = new();
}
