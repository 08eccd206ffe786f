namespace Dratanor.Library.TextInput;

/// <summary>
/// A number typed with a trailing %, held as a fraction: "50%" gives 0.5.
/// </summary>
public sealed record PercentageParseResult(double Fraction) : IDoubleParseResult;
