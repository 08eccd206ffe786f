using System;
using System.Collections.Immutable;
using System.Globalization;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// Pastes the clipboard's cells into the table from the anchor's input cell on, right and
    /// down, through the command that sets a table's cells; all of them make one history step.
    /// Cells that fall outside the table, or on a position a merged cell covers, are left out.
    /// </summary>
    [VisualizeProgress]
    public sealed class PasteCellDataFromClipboardCommandHandler : ICommandHandler<PasteCellDataFromClipboardCommand, ICommandContext>
    {
        private readonly IClipboardDataService _clipboardDataService;
        private readonly IResultInspector _resultInspector;

        public PasteCellDataFromClipboardCommandHandler(IClipboardDataService clipboardDataService, IResultInspector resultInspector)
        {
            _clipboardDataService = clipboardDataService ?? throw new ArgumentNullException(nameof(clipboardDataService));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
        }

        public void Execute(PasteCellDataFromClipboardCommand command, ICommandContext ctx)
        {
            var content = _clipboardDataService.ParseClipboardDataToTextContentAsync(CultureInfo.CurrentCulture).GetAwaiter().GetResult();
            var table = _resultInspector.FindPageObjectResult<TableObjectResult>(command.PageObjectKey);
            if (!content.HasValue || table == null)
            {
                return;
            }

            var cells = table.CellTableResult;
            var anchor = command.Anchor.Input;
            for (var row = 0; row < content.Value.GetLength(0); row++)
            {
                for (var column = 0; column < content.Value.GetLength(1); column++)
                {
                    var (columnIndex, rowIndex) = (anchor.ColumnIndex + column, anchor.RowIndex + row);
                    if (columnIndex >= cells.ColumnCount || rowIndex >= cells.RowCount || !cells.GetCell(columnIndex, rowIndex).IsInitialized)
                    {
                        continue;
                    }

                    var key = cells.GetCell(columnIndex, rowIndex).TableCell.StructureKey;
                    ctx.Execute(new SetCellDataCommand(command.PageObjectKey, ImmutableHashSet.Create(key),
                        TextContentSetOperation.Initial(content.Value[row, column])));
                }
            }
        }
    }
}
