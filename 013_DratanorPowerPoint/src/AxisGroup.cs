/*
 * Names the primary and secondary axis groups, numbered 1 and 2.
 */
namespace Dratanor.PowerPoint {
    public enum AxisGroup {
        Primary = 1,
        Secondary = 2
    }
}
