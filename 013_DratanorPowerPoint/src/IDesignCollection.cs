using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The designs (slide masters) of a presentation.
    /// </summary>
    public interface IDesignCollection : IOfficeCollection<IDesign>
    {
    }
}
