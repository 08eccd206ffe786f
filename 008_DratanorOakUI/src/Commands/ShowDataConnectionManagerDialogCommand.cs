namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Shows the data connection manager dialog; the window's command container enables it once a
    /// slide is open.
    /// </summary>
    public sealed class ShowDataConnectionManagerDialogCommand
    {
    }
}
