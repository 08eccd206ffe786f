/*
 * Component for one auxiliary on a horizontal vector. CalculateSpacing sizes the auxiliary against
 * a value axis, and Arrange takes the plot and vector packages plus an arrange map and returns a
 * map.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Elements;

public interface IAuxiliaryComponentHorizontal<T> where T : IPlotAuxiliary
{
    SpacingData CalculateSpacing(T auxiliary, PlotVectorHorizontal vector, IValueAxis axis);

    IPlotArrangeMap Arrange(
        T auxiliary,
        PlotArrangePackage plotPackage,
        PlotVectorArrangePackage vectorPackage,
        IPlotArrangeMap arrangeMap);
}
