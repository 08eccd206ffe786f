namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// What is selected inside an agenda object: chapters or columns.
/// </summary>
public interface IAgendaSubSelection;
