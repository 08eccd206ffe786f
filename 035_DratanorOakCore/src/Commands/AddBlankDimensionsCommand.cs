namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Adds blank rows or columns to a table object; the window's command container enables it.
/// </summary>
public sealed record AddBlankDimensionsCommand;
