namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that may be placed in a menu.
    /// </summary>
    public interface IMenuChild : IChild
    {
    }
}
