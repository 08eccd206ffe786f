/*
 * Labelled notification command; Bake turns it into a stateful handler taken from a container.
 */
namespace Dratanor.Oak.Core.NotificationSystem;

using Dratanor.Oak.Core.Behavior;

public interface IAppNotificationCommand
{
    string Text { get; }

    IStatefulCommandHandler Bake(IStatefulCommandHandlerContainer commands);
}
