/*
 * Marks the span of category indexes that a stacked plot auxiliary covers.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public interface IStackedPlotAuxiliary : IPlotAuxiliary
{
	int FromCategoryIndex { get; }
	int ToCategoryIndex { get; }
}
