namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// A selection of labels within a plot or Gantt object.
/// </summary>
public interface ILabelSelection;
