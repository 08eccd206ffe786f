namespace Dratanor.Oak.Core.NotificationSystem;

/// <summary>
/// Represents a notification by a specific modifier on a specific plot definition in a chart.
/// </summary>
public interface IPageObjectPlotDefinitionModifierNotification : IPageObjectModifierNotification, IPageObjectPlotDefinitionNotification
{
    new string Description { get; }
}
