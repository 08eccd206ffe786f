namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that can stand inside a container; the renderer walks children as elements.
    /// </summary>
    public interface IChild : IElement
    {
    }
}
