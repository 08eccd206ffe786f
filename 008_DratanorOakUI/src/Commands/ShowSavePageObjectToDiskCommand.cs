namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Shows the dialog that saves a page object to disk; the window's command container enables it.
    /// </summary>
    public sealed class ShowSavePageObjectToDiskCommand
    {
    }
}
