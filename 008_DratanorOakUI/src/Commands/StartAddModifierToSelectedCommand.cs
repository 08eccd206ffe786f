namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts adding a modifier to the selected page object; the window's command container enables it.
    /// </summary>
    public sealed class StartAddModifierToSelectedCommand
    {
    }
}
