namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that may be placed in a drop-down.
    /// </summary>
    public interface IDropDownChild : IChild
    {
    }
}
