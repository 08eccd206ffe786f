/*
 * Selection result for a modifiable page object, adding its result and the modifier selection
 * results.
 */
namespace Dratanor.Oak.Core.Processes.Selection;

public interface IModifiablePageObjectSelectionResult : IPageObjectSelectionResult
{
    IModifiablePageObjectResult ModifiablePageObjectResult { get; }
    ModifierSelectionResults ModifierSelectionResult { get; }
}
