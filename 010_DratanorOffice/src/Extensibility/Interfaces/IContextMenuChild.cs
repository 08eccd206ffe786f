namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that may be placed in a context menu.
    /// </summary>
    public interface IContextMenuChild : IChild
    {
    }
}
