/*
 * Turns each selection pipeline result into the text target and syntax package of the table cells
 * that are selected, or into null when no table cell selection applies. Subscribers receive one
 * value for every pipeline result and can then style that text.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The text of the cells selected in a table, followed from the selection pipeline as the cell
    /// toolbox follows it: a selection that is not exactly one table with selected cells gives
    /// null.
    /// </summary>
    public sealed class CellToolboxSelectorSource
    {
        public CellToolboxSelectorSource(ISelectionPipeline selectionPipeline)
        {
            // The stream opens with LastResult as it was read when this source was built, then
            // follows every later pipeline result.
            Selections = selectionPipeline
                .StartWith(selectionPipeline.LastResult)
                .Select(ToSelection);
        }

        public IObservable<CellTextSelection> Selections { get; }

        private static CellTextSelection ToSelection(PageSelectionResult result)
        {
            // Only a selection of exactly one page object goes on; none or several give null.
            var pageObjectSelection = result.PageObjectSelections.MaybeExclusive();
            if (pageObjectSelection.HasValue == false)
            {
                return null;
            }

            var tableObjectKey = pageObjectSelection.Value.PageObjectKey;
            // The cell selection comes from the selection result and the package from the project
            // result; if either is missing, for example because the object is not a table, the
            // result is null.
            var cellSelectionTable = result.FindPageObjectResult<TableObjectSelectionResult>(tableObjectKey)?.SelectionTable;
            var tableResult = result.ProjectResult.FindPageObjectResult<IModifiablePageObjectResult>(tableObjectKey);
            if (cellSelectionTable == null || tableResult.HasValue == false)
            {
                return null;
            }

            // The text target covers just the selected cells, built from the table's cell
            // selection.
            return new CellTextSelection(tableObjectKey, StaticCustomizationTarget.CreateTextTarget(cellSelectionTable), tableResult.Value.Package);
        }

        public sealed record CellTextSelection(PageObjectKey TableObjectKey, IStaticCustomizationTarget TextTarget, ISyntaxPackageResult Package);
    }
}
