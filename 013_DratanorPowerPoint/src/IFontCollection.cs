using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The fonts used in a presentation.
    /// </summary>
    public interface IFontCollection : IOfficeCollection<IFont>
    {
    }
}
