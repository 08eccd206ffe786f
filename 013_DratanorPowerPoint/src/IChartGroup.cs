/*
 * Reads a chart group's gap width and overlap as integers.
 */
namespace Dratanor.PowerPoint {
    public interface IChartGroup {
		int GapWidth { get; }

		int Overlap { get; }
    }
}
