using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.Processes.Observers;

/// <summary>
/// Result of a modification to a modification.
/// </summary>
public interface IModifierResult
{
    /// <summary>
    /// The modifier this result belongs to.
    /// </summary>
    IModifier Modifier { get; }
    IModifiablePageObjectResult PageObjectResult { get; }
    /// <summary>
    /// Modifier-level warnings, kept apart from the page object's own Warnings.
    /// </summary>
    FunctionalList<IPageObjectModifierNotification> Warnings { get; }
}
