namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that may be placed in the context menus element.
    /// </summary>
    public interface IContextMenusChild : IChild
    {
    }
}
