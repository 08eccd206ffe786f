namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// A selection of series within a plot.
/// </summary>
public interface ISeriesSelection;
