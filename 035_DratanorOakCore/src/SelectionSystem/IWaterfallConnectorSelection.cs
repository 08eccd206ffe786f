namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// A selection of waterfall connectors.
/// </summary>
public interface IWaterfallConnectorSelection;
