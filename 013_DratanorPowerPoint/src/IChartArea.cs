/*
 * Reports the chart area's position and size as read-only doubles.
 */
namespace Dratanor.PowerPoint {
    public interface IChartArea {
		double Height { get; }

		double Left { get; }

		double Top { get; }

		double Width { get; }
    }
}
