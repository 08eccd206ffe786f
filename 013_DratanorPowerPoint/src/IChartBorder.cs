/*
 * Reads a chart border's color and line style as untyped objects, plus its weight.
 */
namespace Dratanor.PowerPoint {
    public interface IChartBorder {
        object Color {get; }

        object LineStyle { get; }

		BorderWeight Weight { get;  }
    }
}
