namespace Dratanor.Oak.Core.Tables;

public static class DimensionDirectionExtensions
{
    /// <summary>
    /// Rows for columns and columns for rows: a chart's categories run across its series.
    /// </summary>
    public static DimensionDirection Opposite(this DimensionDirection direction)
    {
        return direction == DimensionDirection.Row ? DimensionDirection.Column : DimensionDirection.Row;
    }
}
