/*
 * Checks a requested Excel read size against row, column and total-cell limits, throwing
 * RangeExceedsLegalReadSizeException on the first limit broken. The instance side only passes
 * through the limits of the injected IRangeValidator.
 */
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Readers.Excel.Exceptions;

namespace Dratanor.Oak.Core.DataImport;

public sealed class ExcelRangeValidator
{
    private readonly IRangeValidator _rangeValidator;

    public ExcelRangeValidator(IRangeValidator rangeValidator)
    {
        _rangeValidator = rangeValidator;
    }

    public int MaxCells => _rangeValidator.MaxCells;

    public int MaxColumns => _rangeValidator.MaxColumns;

    public int MaxRows => _rangeValidator.MaxRows;

    /// <summary>
    /// Limits come from the parameters argument, not from the injected validator. Rows are checked
    /// first, then columns, then the product. With limits 8192, 8192 and 32768, 300 rows by 200
    /// columns passes both dimension checks but fails on 60000 cells.
    /// </summary>
    public static void ValidateRange(int rowCount, int columnCount, IExcelReadParameters parameters)
    {
        var requestedCellsRead = rowCount * columnCount;

        if (rowCount > parameters.MaxRows)
        {
            throw new RangeExceedsLegalReadSizeException(ExceedType.Row, parameters.MaxRows, rowCount);
        }

        if (columnCount > parameters.MaxColumns)
        {
            throw new RangeExceedsLegalReadSizeException(ExceedType.Column, parameters.MaxColumns, columnCount);
        }

        if (requestedCellsRead > parameters.MaxCells)
        {
            throw new RangeExceedsLegalReadSizeException(ExceedType.Cells, parameters.MaxCells, requestedCellsRead);
        }
    }
}
