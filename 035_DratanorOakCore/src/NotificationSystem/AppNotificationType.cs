/*
 * Notification kinds from Information to Error, with Information as the default zero member.
 */
namespace Dratanor.Oak.Core.NotificationSystem;

public enum AppNotificationType
{
    Information,
    Warning,
    Error
}
