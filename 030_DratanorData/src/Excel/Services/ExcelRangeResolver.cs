/*
 * Resolves an Excel range reference, either a worksheet name plus address or a named range, to a
 * worksheet name and range definition. The public Resolve first finds the worksheet and converts
 * the address, then applies the reading strategy. The default strategy keeps the range unchanged;
 * the greedy strategy expands it up to the first empty row and/or column. Unknown range or
 * strategy types throw NotSupportedException. A missing worksheet or name throws its own
 * exception.
 */
using System;
using Dratanor.Data.Difference.Excel;
using Dratanor.Data.Excel.Reading;
using Dratanor.Data.Exceptions;
using Dratanor.Data.Infrastructure.Excel;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.Readers.Excel;
using Dratanor.Excel.Augmentation;
using Grunt.Sources.Excel;

namespace Dratanor.Data.Excel.Services
{
    public sealed class ExcelRangeResolver : IExcelRangeResolver
    {
        private RangeDefinition Resolve(RangeDefinition origin, IWorksheet worksheet, IExcelReadingStrategy readingStrategy)
        {
            switch (readingStrategy)
            {
                case DefaultExcelReadingStrategy _:
                    return origin;
                case GreedyReadingStrategy greedyReadingStrategy:
                    return ResolveRangeGreedy(origin, worksheet, greedyReadingStrategy.GreedyReadingDirection);
            }

            throw new NotSupportedException("Unknown reading strategy");
        }

        private RangeDefinition ResolveRangeGreedy(RangeDefinition origin, IWorksheet worksheet,
            GreedyReadingDirection direction)
        {
            IRange originRange = worksheet.GetRange(origin);
            {
                // HasFlag is true only when direction contains every bit of ColumnsAndRows, so
                // this branch is checked before Rows. A direction containing neither flag falls
                // through to expansion by columns.
                if (direction.HasFlag(GreedyReadingDirection.ColumnsAndRows))
                {
                    RangeDefinition columnResult = originRange.ExpandToFirstEmptyRow().ToRangeDefinition();
                    RangeDefinition rowResult = originRange.ExpandToFirstEmptyColumn().ToRangeDefinition();

                    // Both expansions start from the original range and are combined into a single
                    // definition.
                    return columnResult.ExpandedUnion(rowResult);
                }

                if (direction.HasFlag(GreedyReadingDirection.Rows))
                {
                    return originRange.ExpandToFirstEmptyRow().ToRangeDefinition();
                }

                return originRange.ExpandToFirstEmptyColumn().ToRangeDefinition();
            }
        }

        #region IExcelRangeResolver Members

        public RangeAddressDefinition Resolve(IWorkbook workbook,
            IExcelRange excelRange,
            IExcelReadingStrategy excelReadingStrategy)
        {
            switch (excelRange)
            {
                case SpecificExcelRange specificExcelRange:
                {
                    IWorksheet worksheet = workbook.GetWorksheet(specificExcelRange.Worksheet);
                    // A worksheet name that the workbook does not contain is reported before any
                    // range is read.
                    if (worksheet == null) throw new WorksheetMissingException(specificExcelRange.Worksheet);

                    RangeDefinition rangeDefinition = specificExcelRange.Range.ToRangeDefinition();
                    rangeDefinition = Resolve(rangeDefinition, worksheet, excelReadingStrategy);

                    return new RangeAddressDefinition(specificExcelRange.Worksheet, rangeDefinition);
                }
                case NamedRange namedRange:
                {
                    // Maps this library's Scope to the Excel augmentation Scope, so the name
                    // lookup uses the matching scope.
                    IName foundName = namedRange.Scope == Dratanor.Data.Readers.Excel.Scope.Workbook
                        ? workbook.Names.Item(namedRange.FullName, Dratanor.Excel.Augmentation.Scope.Workbook)
                        : workbook.Names.Item(namedRange.FullName, Dratanor.Excel.Augmentation.Scope.Worksheet);

                    if (foundName == null)
                        throw new NamedRangeMissingException(namedRange.Name);

                    // A ResourceNotFoundException while following the name to its range is
                    // rethrown as WorksheetMissingException.
                    try
                    {
                        IRange foundRange = foundName.RefersToRange;
                        {
                            RangeDefinition rangeDefinition = foundRange.ToRangeDefinition();
                            IWorksheet worksheet = foundRange.Worksheet;
                            rangeDefinition = Resolve(rangeDefinition, worksheet,
                                excelReadingStrategy);

                            // The worksheet name comes from the referenced range itself, because
                            // the name is looked up in the workbook and not on a given sheet.
                            return new RangeAddressDefinition(worksheet.Name,
                                rangeDefinition);
                        }
                    }
                    catch (Dratanor.Office.Exceptions.ResourceNotFoundException)
                    {
                        throw new WorksheetMissingException("");
                    }
                }
            }

            throw new NotSupportedException("Unknown IExcelRange type");
        }

        #endregion
    }
}
