namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts creating an agenda chapter object (the agenda menu's chapter button bakes it).
    /// </summary>
    public sealed class StartCreateAgendaChapterObjectCommand
    {
    }
}
