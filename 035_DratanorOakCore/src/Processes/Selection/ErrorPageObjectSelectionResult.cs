using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// A selection that does not fit its page object's result (a selection of another kind, or a page object whose
/// process failed). It pairs the two, so the selection is kept; the plot selection result stays null.
/// </summary>
public class ErrorPageObjectSelectionResult : IPageObjectSelectionResult
{
    public ErrorPageObjectSelectionResult(IPageObjectResult pageObjectResult, IPageObjectSelection pageObjectSelection)
    {
        PageObjectResult = pageObjectResult ?? throw new ArgumentNullException(nameof(pageObjectResult));
        PageObjectSelection = pageObjectSelection ?? throw new ArgumentNullException(nameof(pageObjectSelection));
    }

    public PageObjectKey PageObjectKey => PageObjectResult.PageObject.Key;

    public IPageObjectResult PageObjectResult { get; }

    public IPageObjectSelection PageObjectSelection { get; }

    public PlotSelectionResult PlotSelectionResult { get; }
}
