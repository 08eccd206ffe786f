namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// A selection of series markers within a plot.
/// </summary>
public interface IMarkerSelection;
