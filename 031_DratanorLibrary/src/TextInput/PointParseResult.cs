namespace Dratanor.Library.TextInput;

/// <summary>
/// A plain number, such as "12.5".
/// </summary>
public sealed record PointParseResult(double Value) : IDoubleParseResult;
