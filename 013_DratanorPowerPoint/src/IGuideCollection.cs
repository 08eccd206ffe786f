/*
 * A guide collection whose Add takes an orientation and a position and returns the new IGuide.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    public interface IGuideCollection : IOfficeCollection<IGuide>
    {
        IGuide Add(GuideOrientation orientation, float position);
    }
}
