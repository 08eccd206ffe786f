namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Shows the gallery of the add-in's abstract icons (a debug ribbon button bakes it).
    /// </summary>
    public sealed class ShowAbstractIconsCommand
    {
    }
}
