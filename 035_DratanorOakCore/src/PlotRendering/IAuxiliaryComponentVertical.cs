/*
 * Vertical counterpart, whose measuring step is named MeasureSpacing; Arrange passes an arrange
 * map through and returns the resulting map.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Elements;

public interface IAuxiliaryComponentVertical<T> where T : IPlotAuxiliary
{
	SpacingData MeasureSpacing(T auxiliary, PlotVectorVertical vector, IValueAxis axis);

	IPlotArrangeMap Arrange(
        T auxiliary,
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage,
        IPlotArrangeMap arrangeMap);
}
