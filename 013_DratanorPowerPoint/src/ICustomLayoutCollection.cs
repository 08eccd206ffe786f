using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The custom layouts of a slide master.
    /// </summary>
    public interface ICustomLayoutCollection : IOfficeCollection<ICustomLayout>
    {
    }
}
