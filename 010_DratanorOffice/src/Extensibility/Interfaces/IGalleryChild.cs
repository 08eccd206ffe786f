namespace Dratanor.Office.Extensibility.Interfaces
{
    /// <summary>
    /// An element that may be placed in a gallery.
    /// </summary>
    public interface IGalleryChild : IChild
    {
    }
}
