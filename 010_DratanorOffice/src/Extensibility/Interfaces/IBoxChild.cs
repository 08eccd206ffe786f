namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that may be placed in a box.
    /// </summary>
    public interface IBoxChild : IChild
    {
    }
}
