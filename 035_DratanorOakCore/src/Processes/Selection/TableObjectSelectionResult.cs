/*
 * Holds what is known about a selected table object: its key, table selection and result, cell
 * selection table, modifier selection results and a plot selection result. The general interface
 * members are explicit implementations that return the table-typed objects. Both PageObjectResult
 * and ModifiablePageObjectResult point at the same TableObjectResult.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class TableObjectSelectionResult : 
    IModifiablePageObjectSelectionResult
{
    public TableObjectSelectionResult(PageObjectKey pageObjectKey, 
        TableObjectSelection tableObjectSelection, 
        TableObjectResult tableObjectResult, 
        CellSelectionTable selectionTable,
         ModifierSelectionResults selectedModifiersResult, PlotSelectionResult plotSelectionResult)
    {
        // No argument is null-checked, and the key is stored as passed instead of being read from
        // the result's page object.
        PageObjectKey = pageObjectKey;
        SelectionTable = selectionTable;
        TableObjectSelection = tableObjectSelection;
        TableObjectResult = tableObjectResult;
        ModifierSelectionResult = selectedModifiersResult;
        PlotSelectionResult = plotSelectionResult;
    }

    /// <summary>
    /// Callers using only the base interface still reach the table result and table selection,
    /// since these return the same objects under the interface types.
    /// </summary>
    IPageObjectResult IPageObjectSelectionResult.PageObjectResult => TableObjectResult;

    IPageObjectSelection IPageObjectSelectionResult.PageObjectSelection => TableObjectSelection;

    public IModifiablePageObjectResult ModifiablePageObjectResult => TableObjectResult;

    public ModifierSelectionResults ModifierSelectionResult { get; }

    public PageObjectKey PageObjectKey { get; }
    
    public IModifiablePageObjectResult PageObjectResult => TableObjectResult;

    public PlotSelectionResult PlotSelectionResult { get; }

    public CellSelectionTable SelectionTable { get; }

    public TableObjectResult TableObjectResult { get; }

    public TableObjectSelection TableObjectSelection { get; }
}
