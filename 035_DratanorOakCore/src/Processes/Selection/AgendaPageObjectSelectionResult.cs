/*
 * Pairs an agenda page object's selection with its computed result and exposes both through the
 * generic selection-result interfaces.
 */
namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class AgendaPageObjectSelectionResult : IAgendaPageObjectSelectionResult
{
    public AgendaPageObjectSelectionResult(
        Oak.Core.SelectionSystem.AgendaPageObjectSelection selection,
        AgendaPageObjectResult result)
    {
        AgendaObjectSelection = selection;
        AgendaObjectResult = result;
    }

    /// <summary>
    /// The explicit interface members return the same objects as the typed properties.
    /// </summary>
    IPageObjectResult IPageObjectSelectionResult.PageObjectResult =>
        AgendaObjectResult;

    Oak.Core.SelectionSystem.IPageObjectSelection IPageObjectSelectionResult.PageObjectSelection =>
        AgendaObjectSelection;

    public AgendaPageObjectResult AgendaObjectResult { get; }
    public Oak.Core.SelectionSystem.AgendaPageObjectSelection AgendaObjectSelection { get; }
    /// <summary>
    /// The key comes from the result's page object, not from the selection, and the selection
    /// processes match prior results on it.
    /// </summary>
    public Oak.Core.DocumentModel.PageObjectKey PageObjectKey => AgendaObjectResult.PageObject.Key;
    /// <summary>
    /// Agenda results never carry a plot selection result.
    /// </summary>
    public PlotSelectionResult? PlotSelectionResult => null;
}
