/*
 * Pairs a modifier with the list of page-object notifications built for it, which is the value
 * ModifierObserver.GetNotifications emits.
 */
#region Using Directives

using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;

#endregion

namespace Dratanor.Oak.Core.Processes.Observers;

public sealed record ModifierNotificationResult(IModifier Modifier, FunctionalList<IPageObjectModifierNotification> Notifications);
