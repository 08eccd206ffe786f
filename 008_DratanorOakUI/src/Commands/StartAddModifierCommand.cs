namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts adding a modifier; the window's command container enables it.
    /// </summary>
    public sealed class StartAddModifierCommand
    {
    }
}
