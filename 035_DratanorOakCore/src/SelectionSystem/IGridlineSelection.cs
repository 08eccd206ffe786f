namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// A selection of gridlines or origo lines.
/// </summary>
public interface IGridlineSelection;
