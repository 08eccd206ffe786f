/*
 * Observes modifier output for one pair of page object key and modifier key, as two separate
 * streams: one of modifier results and one of modifier notification results.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.NotificationSystem;

namespace Dratanor.Oak.Core.Processes.Observers;

/// <summary>
/// Observers a specific modification from the pipeline.
/// </summary>
public interface IModifierObserver
{
    IObservable<IModifierResult> GetModifierResult(PageObjectKey pageObjectKey, ModifierKey modifierKey);
    IObservable<ModifierNotificationResult> GetNotifications(PageObjectKey pageObjectKey, ModifierKey modifierKey);
}
