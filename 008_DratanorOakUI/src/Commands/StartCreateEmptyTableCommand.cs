namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts creating an empty table object; the window's command container enables it.
    /// </summary>
    public sealed class StartCreateEmptyTableCommand
    {
    }
}
