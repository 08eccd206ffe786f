/*
 * Base selection result: the page object key, the page object result, the page object selection
 * and a plot selection result.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public interface IPageObjectSelectionResult
{
    PageObjectKey PageObjectKey { get; }
    IPageObjectResult PageObjectResult { get; }
    IPageObjectSelection PageObjectSelection { get; }
    PlotSelectionResult PlotSelectionResult { get; }
}
