/*
 * Page object selection result that also carries an agenda page object selection.
 */
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public interface IAgendaPageObjectSelectionResult : IPageObjectSelectionResult
{
    AgendaPageObjectSelection AgendaObjectSelection { get; }
}
