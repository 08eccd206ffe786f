namespace Dratanor.Data.Infrastructure.Tabular;

/// <summary>
/// A visible dimension known by its key alone, for a dimension that stands in a data sheet without a definition of
/// its own.
/// </summary>
public sealed record TabularDataDimension(DataDimensionKey TabularKey) : ITabularDataDimension
{
  public bool IsVisible => true;

  public bool IsDataEqual(ITabularDataDimension other) => other is TabularDataDimension dimension && TabularKey.Equals(dimension.TabularKey);
}
