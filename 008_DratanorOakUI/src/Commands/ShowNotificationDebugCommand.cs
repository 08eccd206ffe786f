namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Shows the notifications debug view (a debug ribbon button bakes it).
    /// </summary>
    public sealed class ShowNotificationDebugCommand
    {
    }
}
