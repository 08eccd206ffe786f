/*
 * Pairs any page object's selection with its result, for objects that need no specialised result
 * type. Both arguments must be non-null, and the key is read from the result's page object.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SimplePageObjectSelectionResult : 
  IPageObjectSelectionResult
{
    public SimplePageObjectSelectionResult(IPageObjectSelection pageObjectSelection, IPageObjectResult pageObjectResult)
    {
        PageObjectSelection = pageObjectSelection ?? throw new ArgumentNullException(nameof(pageObjectSelection));
        PageObjectResult = pageObjectResult ?? throw new ArgumentNullException(nameof(pageObjectResult));
    }

    public PageObjectKey PageObjectKey => PageObjectResult.PageObject.Key;

    public IPageObjectResult PageObjectResult { get; }

    public IPageObjectSelection PageObjectSelection { get; }

    public PlotSelectionResult PlotSelectionResult { get; }
}
