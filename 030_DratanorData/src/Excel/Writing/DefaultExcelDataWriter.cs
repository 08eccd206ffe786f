/*
 * Converts raw content cells to plain cell values and sets them on an Excel range. Any failure is
 * returned as a faulted write result instead of being thrown.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Writing
{
    public sealed class DefaultExcelDataWriter : IExcelDataWriter
    {
        private CellValueCollection FromRawData(IRawData<ContentCell> rawData)
        {
            // Creates a rows-by-columns array whose indexes both start at 1. For example, 2 rows
            // and 3 columns give the indexes [1..2, 1..3].
            object[,] array = (object[,])Array.CreateInstance(typeof(object), new[] { rawData.Rows.Count, rawData.Columns.Count }, new[] { 1, 1 });

            for (int column = 0; column < rawData.Columns.Count; column++)
            {
                for (int row = 0; row < rawData.Rows.Count; row++)
                    array[row + 1, column + 1] = GetValue(rawData[column, row].Content);
            }

            return new CellValueCollection(array);
        }

        /// <summary>
        /// Numbers and booleans keep their native values. Dates become short-date strings in the
        /// current culture, and text types become plain text. Cell references and empty runs become
        /// empty strings. Any other content type raises NotSupportedException.
        /// </summary>
        private object GetValue(ITextContent textContent)
        {
            switch (textContent)
            {
                case NumberRun numberRun:
                    return numberRun.Number.Value;
                case BooleanRun boolRun:
                    return boolRun.State;
                case CellReferenceRun cellReferenceRun:
                    return ""; 
                case DateTimeRun dateTimeRun:
                    return dateTimeRun.DateTime.Value.ToString("d");
                case EmptyRun emptyRun:
                    return "";
                case LineBreak lineBreak:
                    return "\n";
                case Paragraph paragraph:
                    return paragraph.ToPlainText();
                case TextRun textRun:
                    return textRun.ToPlainText();
                case Text text:
                    return text.ToPlainText();
                default:
                    throw new NotSupportedException();
            }
        }

        private IExcelWriteResult Write(IRange range, IRawData<ContentCell> data)
        {
            var cellValue = FromRawData(data);
            range.SetValues(cellValue);

            return ExcelWriteResult.FromSuccess();
        }

        /// <summary>
        /// Exceptions from converting or setting the values, including unsupported content, are
        /// returned through ExcelWriteResult.FromError.
        /// </summary>
        public IExcelWriteResult Write(IRange range, IExcelWriteRequest request)
        {
            var data = request.Data;

            try
            {
                return Write(range, data);
            }
            catch (Exception ex)
            {
                return ExcelWriteResult.FromError(ex);
            }
        }
    }
}
