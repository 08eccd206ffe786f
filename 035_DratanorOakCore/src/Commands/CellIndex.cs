namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// The position of a cell among the visible columns and rows of a table structure.
/// </summary>
public readonly record struct CellIndex(int Column, int Row);
