namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Shows the dialog that creates an Excel connection; the window's command container enables it.
    /// </summary>
    public sealed class ShowCreateExcelConnectionCommand
    {
    }
}
