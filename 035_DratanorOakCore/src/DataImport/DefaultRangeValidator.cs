namespace Dratanor.Oak.Core.DataImport;

public sealed class DefaultRangeValidator : IRangeValidator
{
    // Xlsx representation of cells
    // 1,048,576 rows
    // 16,384 columns
    public int MaxCells => 32_768; // up-to 128 x 256 range
    /// <summary>
    /// Each axis alone may reach 8192, but the cell cap still binds their product.
    /// </summary>
    public int MaxColumns => 8192;
    public int MaxRows => 8192;
}
