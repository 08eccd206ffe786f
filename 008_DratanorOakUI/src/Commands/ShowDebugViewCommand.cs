namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Shows the debug view (a debug ribbon button bakes it).
    /// </summary>
    public sealed class ShowDebugViewCommand
    {
    }
}
