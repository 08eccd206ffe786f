namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// A selection of dumbbell connectors.
/// </summary>
public interface IDumbbellConnectorSelection;
