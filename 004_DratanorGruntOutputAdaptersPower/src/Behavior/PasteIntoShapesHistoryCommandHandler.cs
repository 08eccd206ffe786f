/*
 * Fills the selected shapes' text from an Excel range. Paste builds an import definition from the
 * address and fetches the data, blocking until it arrives. The cells are flattened row by row into
 * strings rendered in the current culture. Those strings are paired with the selection's
 * text-frame shapes, sorted top then left. Only then does it open a history step, write each text
 * and select the filled shapes. Both Execute overloads share Paste and differ only in which
 * context opens the step.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Data.TextRendering;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class PasteIntoShapesHistoryCommandHandler : IHistoryCommandHandler<PasteIntoShapesCommand>, ICommandHandler<PasteIntoShapesCommand, ICommandContext>
    {
        /// <summary>
        /// A single static renderer instance is used for every cell of every paste.
        /// </summary>
        private static readonly SourceTextRenderer s_renderer = SourceTextRenderer.Default;

        private List<ShapeResult> BindShapesAndValues(
            PasteIntoShapesCommand command,
            IEnumerable<string> data)
        {
            var shapeResults = new List<ShapeResult>();

            if (command.DocumentWindow.Selection is IMultipleShapesSelection multipleShapesSelection)
            {
                var shapes = multipleShapesSelection.Shapes;
                var sortedShapes = SortShapes(shapes);

                // The data is yielded lazily, so only as many cells as there are shapes get
                // rendered. For example, with 3 shapes and 5 cells, the last 2 cells are never
                // read.
                using (var enumerator = data.GetEnumerator())
                {
                    // Pairing stops at whichever runs out first, the sorted shapes or the cells.
                    for (var i = 0; i < sortedShapes.Length && enumerator.MoveNext(); i++)
                    {
                        var shape = sortedShapes[i];

                        var text = enumerator.Current;
                        shapeResults.Add(new ShapeResult(shape, text));
                    }
                }
            }
            else if (command.DocumentWindow.Selection is ISingleShapeSelection singleShapeSelection)
            {
                // A single shape without a text frame yields an empty list, so nothing is written.
                if (singleShapeSelection.Shape is IFeatureTextFrame shape)
                {
                    // Text is null when the data yields no cell.
                    shapeResults.Add(new ShapeResult(shape, data.FirstOrDefault()));
                }
            }

            // Any other selection kind falls through to an empty list.
            return shapeResults;
        }

        private ExternalData FetchInitialData(DocumentUtilityHub documentUtilities, IExcelImportDefinition definition)
        {
            var importer = documentUtilities.DataImporterManager.ExcelDataImporter;

            // This waits synchronously on the async fetch, blocking the calling thread.
            var exData = importer.FetchAsync(definition).GetAwaiter().GetResult();

            return exData;
        }

        private IEnumerable<string> GetExcelData(ExternalData exData)
        {
            var rows = exData.Rows.Length;
            var columns = exData.Columns.Length;
            // Output is row-major; a 2x2 range yields r1c1, r1c2, r2c1, r2c2.
            for (var i = 0; i < rows; i++)
            {
                for (var j = 0; j < columns; j++)
                {
                    var rowKey = exData.Rows[i].Key;
                    var columnKey = exData.Columns[j].Key;
                    var currentCellKey = new CellDataKey(columnKey, rowKey);
                    var currentCell = exData.GetCell(currentCellKey);
                    yield return s_renderer.Render(currentCell.Content, CultureInfo.CurrentCulture);
                }
            }
        }

        private IFeatureTextFrame[] SortShapes(ImmutableArray<IObject> shapes)
        {
            // Non-text-frame shapes are dropped. Coordinates are truncated to int, so Top values
            // of 10.2 and 10.9 both count as 10 and those shapes are ordered by Left.
            var sortedShapes = shapes
                .OfType<IFeatureTextFrame>()
                .OrderBy(x => (int)x.Top)
                .ThenBy(x => (int)x.Left)
                .ToArray();
            return sortedShapes;
        }

        public void Execute(PasteIntoShapesCommand command, IHistoryCommandContext ctx) => Paste(command, ctx.EnsureHistoryStep);

        public void Execute(PasteIntoShapesCommand command, ICommandContext ctx) => Paste(command, ctx.EnsureHistoryStep);

        private void Paste(PasteIntoShapesCommand command, System.Action ensureHistoryStep)
        {
            var headerDefinition = ExcelImportDefinition.Create(command.ExcelAddress);
            var initialExternalData = FetchInitialData(command.DocumentUtilities, headerDefinition);
            var data = GetExcelData(initialExternalData);
            var shapeResults = BindShapesAndValues(command, data);
            // The shapes are captured from the bound results, so only shapes that received a value
            // are selected afterwards.
            var shapes = shapeResults.Select(x => x.Shape).ToArray();

            // The step opens only after fetching and binding succeed, so a failed fetch leaves no
            // history step.
            ensureHistoryStep();

            foreach (var shapeResult in shapeResults)
            {
                // Each text range is disposed right after its single write.
                using (var shapeTextRange = shapeResult.Shape.TextFrame2.TextRange)
                {
                    shapeTextRange.Text = shapeResult.Text;
                }
            }

            command.DocumentWindow.Select(shapes);
        }

        /// <summary>
        /// Pairs one shape with the text to write into it.
        /// </summary>
        private struct ShapeResult
        {
            internal ShapeResult(IFeatureTextFrame shape, string text)
            {
                Shape = shape;
                Text = text;
            }

            internal IFeatureTextFrame Shape { get; }

            internal string Text { get; }
        }
    }
}
