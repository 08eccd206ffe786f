using System;
using Dratanor.Data.Excel;
using Dratanor.Data.Exceptions;
using Dratanor.Excel.Augmentation;

namespace Grunt.Sources.Excel
{
    /// <summary>
    /// Writes the values as one block into the range the address names. The workbook's own number
    /// formats stay: the Excel augmentation writes values only.
    /// </summary>
    public sealed class ExcelWriter : IExcelWriter
    {
        public WorkbookWriteResult Write(IWorkbook workbook, IAddressDefinition address, ExcelPrimitiveCollection primitives)
        {
            IRange range;
            RangeAddressDefinition rangeAddress;
            NamedRangeDefinition namedRange = null;

            switch (address)
            {
                case NamedRangeDefinition named:
                    range = workbook.Names.Item(named.Name, named.Scope)?.RefersToRange
                            ?? throw new InvalidOperationException($"The workbook has no range named [{named.Name}].");
                    rangeAddress = new RangeAddressDefinition(range.Worksheet.Name, range.ToRangeDefinition());
                    namedRange = named;
                    break;
                case RangeAddressDefinition specific:
                    var worksheet = workbook.GetWorksheet(specific.Worksheet) ?? throw new WorksheetMissingException(specific.Worksheet);
                    range = worksheet.GetRange(specific.RangeDefinition);
                    rangeAddress = specific;
                    break;
                default:
                    throw new NotSupportedException($"Address: {address}");
            }

            var values = CellValueCollection.CreateEmpty(primitives.ColumnCount, primitives.RowCount);
            for (int column = 0; column < primitives.ColumnCount; column++)
            {
                for (int row = 0; row < primitives.RowCount; row++)
                    values.SetValue(column, row, primitives[column, row]?.Value);
            }

            range.SetValues(values);
            return new WorkbookWriteResult(rangeAddress, namedRange);
        }
    }
}
