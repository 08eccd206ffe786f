/*
 * Tells horizontal guides from vertical ones, coded as 1 and 2.
 */
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public enum GuideOrientation
    {
        HorizontalGuide = 1,
        VerticalGuide = 2
    }
}
