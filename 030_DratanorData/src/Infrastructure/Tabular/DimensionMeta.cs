namespace Dratanor.Data.Infrastructure.Tabular;

/// <summary>
/// Represents properties of a single dimension (row or column) of a tabular structure
/// </summary>
[Stability(Stability.Stable)]
public readonly record struct DimensionMeta(DataDimensionKey TabularKey, string Tag, bool IsVisible, bool AllowInsert, bool AllowHide, bool AllowUnhide);
