/*
 * Lists category axis scale kinds, each with a fixed integer value.
 */
namespace Dratanor.PowerPoint {
    public enum CategoryType {
        CategoryScale = 2,
        TimeScale = 3,
        AutomaticScale = -4105
    }
}
