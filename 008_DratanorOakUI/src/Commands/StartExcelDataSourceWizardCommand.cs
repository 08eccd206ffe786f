namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts the Excel data source wizard; the window's command container enables it.
    /// </summary>
    public sealed class StartExcelDataSourceWizardCommand
    {
    }
}
