namespace Dratanor.Data.Primitives;

/// <summary>
/// A span of column numbers.
/// </summary>
public interface IColumnDimensionSpan : IDimensionSpan
{
}
