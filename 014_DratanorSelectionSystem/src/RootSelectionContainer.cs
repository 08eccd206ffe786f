namespace Dratanor.SelectionSystem
{
    /// <summary>
    /// The top of a selection tree: it stands for no selection itself and holds the top-level
    /// nodes.
    /// </summary>
    internal sealed class RootSelectionContainer : SelectionContainer
    {
    }
}
