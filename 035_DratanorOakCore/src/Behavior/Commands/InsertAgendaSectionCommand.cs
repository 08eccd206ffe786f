namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// Inserts an agenda section on the active page; the window's command container enables it.
    /// </summary>
    public sealed class InsertAgendaSectionCommand
    {
    }
}
