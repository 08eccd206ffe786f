namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts creating a chart object (paste special bakes it for an Excel range on the clipboard).
    /// </summary>
    public sealed class StartCreateChartObjectCommand
    {
    }
}
