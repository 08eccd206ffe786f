namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Duplicates the selected cells of a table object; the window's command container enables it.
/// </summary>
public sealed record DuplicateCellsCommand;
