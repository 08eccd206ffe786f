using System;
using System.Collections.Immutable;
using Dratanor.Data;
using Dratanor.Data.Excel;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Data
{
    public static class DataModule
    {
        /// <summary>
        /// Turns one cell's rich text into a single spreadsheet value. Empty text becomes an empty
        /// string. Text with more than one inline becomes its plain-text string. A single inline
        /// keeps its typed value; like strings and booleans, numbers and dates carry no number format.
        /// </summary>
        public static IExcelPrimitive CreateExcelPrimitive(Text text)
        {
            if (text.IsEmpty)
            {
                return ExcelString.Empty;
            }

            if (!text.IsSingleInline(out var inline))
            {
                return new ExcelString(text.ToPlainText());
            }

            IExcelPrimitive primitive = inline switch
            {
                BooleanRun b => new ExcelBoolean(b.State),
                CellReferenceRun => ExcelString.Empty,
                DateTimeRun d => new ExcelDate(d.DateTime!.Value, null),
                LineBreak => new ExcelString("\n"),
                NumberRun n => new ExcelNumber(n.Number!.Value, null),
                TextRun t => new ExcelString(t.ToPlainText()),
                _ => throw new NotSupportedException()
            };

            return primitive;
        }

        /// <summary>
        /// The collection is sized and indexed columns first and rows second, matching the order
        /// used by RawData.
        /// </summary>
        public static ExcelPrimitiveCollection CreateExcelPrimitives(RawData<ContentCell> rawData)
        {
            ExcelPrimitiveCollection primitives = new ExcelPrimitiveCollection(rawData.Columns.Length,
                                                                               rawData.Rows.Length);

            for (int c = 0; c < rawData.Columns.Length; c++)
            {
                for (int r = 0; r < rawData.Rows.Length; r++)
                {
                    primitives[c, r] = CreateExcelPrimitive(rawData[c, r].Content);
                }
            }

            return primitives;
        }
    }
}
