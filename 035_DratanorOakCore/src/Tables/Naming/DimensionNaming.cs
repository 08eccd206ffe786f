/*
 * Builds labels for table rows and columns: an A1-style name from the dimension's zero-based
 * index, followed by a preview such as "name (first, second)" when any cell has text. Both
 * descriptor methods read cells by pairing the dimension's data key with the other axis's keys.
 * They pass the contents to Join, which drops blank texts and shortens long or multi-line ones.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using ReferenceStyle = Dratanor.Data.Primitives.Excel.XlReferenceStyle;

namespace Dratanor.Oak.Core.Tables.Naming {
    public sealed class DimensionNaming : IDimensionNaming {
        #region Constants

        private const int c_dataStrings = 3;

        private const int c_maxStringLength = 10;

        #endregion

        /// <summary>
        /// The query is lazy, so Take stops once enough non-blank texts are found; blanks do not
        /// count toward the limit.
        /// </summary>
        private static string Join(
            IEnumerable<Text> cellContents,
            int take = c_dataStrings,
            int maxStringLength = c_maxStringLength) {
            var subset = cellContents
                .Select(x => x.ToPlainText())
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => SanitizeContent(x, maxStringLength))
                .Take(take);

            return string.Join(", ", subset);
        }

        private static string SanitizeContent(string text, int maxStringLength) {
            // The text is non-blank here, so the split leaves at least one entry. With length 30,
            // a 42-character line keeps its first 30 characters plus "...". "Yes", a line break
            // and "No" become "Yes...", because the ellipsis is added even to a short first line.
            if (text.Length > maxStringLength || text.Contains(System.Environment.NewLine)) {
                text = text.Split(
                           new[] { System.Environment.NewLine },
                           System.StringSplitOptions
                               .RemoveEmptyEntries)
                               .First();

                text = text.Substring(0,
                           System.Math.Min(text.Length, maxStringLength)) +
                       "...";
            }

            return text;
        }

        public string GetColumnName(
            StructureDimensionResult structureDimensionResult) {
            // Index 0 is passed as 1, the first column.
            return ExcelHelper.GetColumnName(structureDimensionResult.Index + 1,
                ReferenceStyle.A1);
        }

        public string GetColumnValueSourceDescriptor(
            StructureDimensionResult structureDimensionResult,
            PipelineData data,
            int maxRows) {
            var columnDataKey = structureDimensionResult.DataKey;

            // Rows are not capped here, so many blank cells can make the scan run through every
            // row.
            var rowDataContent = data.Rows.Select(x =>
                data.GetCell(new CellDataKey(columnDataKey, x.Key)).Content);


            var parameters = Join(
                rowDataContent,
                maxRows,
                30);

            var comparison =
                GetColumnName(structureDimensionResult);

            if (string.IsNullOrEmpty(parameters) ||
                string.IsNullOrWhiteSpace(parameters)) {
                return comparison;
            }

            return comparison + " (" + parameters + ")";
        }

        public string GetRowName(
            StructureDimensionResult structureDimensionResult) {
            return ExcelHelper.GetRowName(structureDimensionResult.Index + 1,
                ReferenceStyle.A1);
        }


        public string GetRowValueSourceDescriptor(
            StructureDimensionResult structureDimensionResult,
            PipelineData data,
            int maxColumns) {
            var rowDataKey = structureDimensionResult.DataKey;

            // Only the first maxColumns columns are read, so blank cells among them shorten the
            // preview.
            var columnDataContent =
                data
                    .Columns.Take(maxColumns)
                    .Select(x =>
                        data.GetCell(new CellDataKey(x.Key, rowDataKey))
                            .Content)
                    .Memoize();

            var parameters = Join(
                columnDataContent,
                maxColumns,
                30);

            var comparison =
                GetRowName(structureDimensionResult);

            if (string.IsNullOrEmpty(parameters) ||
                string.IsNullOrWhiteSpace(parameters)) {
                return comparison;
            }

            return comparison + " (" + parameters + ")";
        }
    }

}
