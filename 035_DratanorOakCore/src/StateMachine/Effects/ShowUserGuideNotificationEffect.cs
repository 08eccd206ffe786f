using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Shows a user guide notification with one action that opens a web page.
/// </summary>
public sealed class ShowUserGuideNotificationEffect : IApplicationEffect
{
    public ShowUserGuideNotificationEffect(string message, string actionText, string actionUrl)
    {
        Message = message;
        ActionText = actionText;
        ActionUrl = actionUrl;
    }

    public string ActionText { get; }
    public string ActionUrl { get; }
    public string Message { get; }

    public static ShowUserGuideNotificationEffect CreateFrom(NotificationContent content) =>
        new(content.Message, content.ActionText, content.ActionUrl);
}
