/*
 * Groups the fill and line formatting of a chart element.
 */
namespace Dratanor.PowerPoint {
    public interface IChartFormat {
		IFillFormat Fill { get; }

		ILineFormat Line { get; }
    }
}
