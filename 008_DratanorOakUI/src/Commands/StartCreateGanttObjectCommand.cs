namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts creating a Gantt chart object; the window's command container enables it.
    /// </summary>
    public sealed class StartCreateGanttObjectCommand
    {
    }
}
