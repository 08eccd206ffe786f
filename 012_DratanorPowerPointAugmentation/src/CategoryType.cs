/*
 * Names the kinds of category axis scale, each with a fixed integer code.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public enum CategoryType
    {
        CategoryScale = 2,
        TimeScale = 3,
        AutomaticScale = -4105
    }
}
