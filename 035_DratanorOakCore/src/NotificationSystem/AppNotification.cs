/*
 * Describes an app notification: its text, type, identifier, commands, an optional close callback
 * and display flags. Each command pairs a label with a value of any type, and Bake turns that
 * value into a stateful handler through the container it is given.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.NotificationSystem;

public interface IAppNotificationCommand
{
  IStatefulCommandHandler  Bake(IStatefulCommandHandlerContainer commands);
}

public static class AppNotificationCommand
{
  public static IAppNotificationCommand Create<TCommand>(string text, TCommand command)
  {
    return new AppNotificationCommand<TCommand>(text, command);
  }
}

public record AppNotificationCommand<TCommand>
  (
    string Text,
    TCommand Command
  )
: IAppNotificationCommand
{
  public IStatefulCommandHandler  Bake(IStatefulCommandHandlerContainer commands)
  {
    // The container decides which handler is produced for this TCommand value.
    return commands.Bake(Command);
  }
}

public record AppNotification
  (
    string Text,
    AppNotificationType Type,
    FunctionalList<IAppNotificationCommand> Commands,
    string Identifier,
    Action? OnClose = null,
    bool AutoClose = false,
    bool ShowLogo = true
  );
