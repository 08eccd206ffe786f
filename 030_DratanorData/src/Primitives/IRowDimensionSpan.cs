namespace Dratanor.Data.Primitives;

/// <summary>
/// A span of row numbers.
/// </summary>
public interface IRowDimensionSpan : IDimensionSpan
{
}
