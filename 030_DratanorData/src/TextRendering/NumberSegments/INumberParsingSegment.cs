namespace Dratanor.Data.TextRendering.NumberSegments;

/// <summary>
/// One piece of a parsed number format pattern (a digit placeholder, a separator, a literal ...).
/// </summary>
public interface INumberParsingSegment
{
}
