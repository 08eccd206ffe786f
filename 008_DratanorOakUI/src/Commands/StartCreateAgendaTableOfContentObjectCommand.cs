namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts creating an agenda table of contents (the agenda menu's button bakes it).
    /// </summary>
    public sealed class StartCreateAgendaTableOfContentObjectCommand
    {
    }
}
