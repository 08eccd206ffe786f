using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The document windows of a presentation.
    /// </summary>
    public interface IDocumentWindowCollection : IOfficeCollection<IDocumentWindow>
    {
    }
}
