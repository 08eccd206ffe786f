namespace Dratanor.Oak.Core.NotificationSystem;

using Dratanor.Oak.Core.Modification;

/// <summary>
/// Represents a notification by a specific modifier in a chart.
/// </summary>
public interface IPageObjectModifierNotification : IPageObjectNotification
{
    /// <summary>
    /// SupportLink is a string; how it is used is left to implementers.
    /// </summary>
    string Description { get; }
    ModifierKey ModifierKey { get; }
    string SupportLink { get; }
}
