namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Which chapters of an agenda are selected: one, several, the active one, all or all inactive ones.
/// </summary>
public interface IAgendaChapterSelection : IAgendaSubSelection;
