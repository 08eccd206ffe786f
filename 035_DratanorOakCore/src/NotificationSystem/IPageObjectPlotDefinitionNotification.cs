namespace Dratanor.Oak.Core.NotificationSystem;

using Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Represents a notification by a specific plot definition in a chart.
/// </summary>
public interface IPageObjectPlotDefinitionNotification : IPageObjectNotification
{
    /// <summary>
    /// Tied to a plot definition rather than to a modifier.
    /// </summary>
    string Description { get; }
    PlotDefinitionKey PlotDefinitionKey { get; }
}
