using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// An agenda page object; with no sub-selection the object as a whole is selected.
/// </summary>
public sealed record AgendaPageObjectSelection(PageObjectKey PageObjectKey) : IPageObjectSelection
{
    public IAgendaSubSelection SubSelection { get; init; }
}
