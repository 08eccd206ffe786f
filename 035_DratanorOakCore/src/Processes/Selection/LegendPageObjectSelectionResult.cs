/*
 * Wraps a legend page object's selection and result for IPageObjectSelectionResult, rejecting null
 * for either. The page object key comes from the result's page object on each read.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class LegendPageObjectSelectionResult : IPageObjectSelectionResult
{
    public LegendPageObjectSelectionResult(IPageObjectSelection pageObjectSelection, LegendObjectResult legendObjectResult)
    {
        PageObjectSelection = pageObjectSelection ?? throw new ArgumentNullException(nameof(pageObjectSelection));
        // The legend result is stored under the general IPageObjectResult type, so callers see it
        // only through that interface.
        PageObjectResult = legendObjectResult ?? throw new ArgumentNullException(nameof(legendObjectResult));
    }

    public PageObjectKey PageObjectKey => PageObjectResult.PageObject.Key;

    public IPageObjectResult PageObjectResult { get; }

    public IPageObjectSelection PageObjectSelection { get; }

    public PlotSelectionResult PlotSelectionResult { get; }
}
