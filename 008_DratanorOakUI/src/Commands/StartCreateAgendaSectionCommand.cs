namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Starts creating an agenda section (the agenda menu's section button bakes it).
    /// </summary>
    public sealed class StartCreateAgendaSectionCommand
    {
    }
}
