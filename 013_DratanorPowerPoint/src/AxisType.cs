/*
 * Lists axis kinds; note SeriesAxis is 3 while Value is 2.
 */
namespace Dratanor.PowerPoint {
    public enum AxisType {
        Category = 1,
		SeriesAxis = 3,
        Value = 2
    }
}
