using System.Linq;

using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// This processor adds the axis title as a label if it exists and 
/// if the position has not been auto assigned.
/// </summary>
public class LayoutAxisTitleLabelProcessor : IArrangeMapProcessor
{
  private static IPlotArrangeMap CreateAxisTitle(
    IPlotArrangeMap arrangeMap,
    IAxisMapElement axis)
  {
    var labelMapElement =
      AxisTitleModule.TryCreateAxisTitleMapElement(
        arrangeMap,
        axis);
    // A null result means the axis gets no title, and the map is returned unchanged.
    if (labelMapElement != null)
      arrangeMap = arrangeMap.Add(labelMapElement);
    return arrangeMap;
  }

  public IPlotArrangeMap Process(IPlotArrangeMap arrangeMap)
  {
    // The aggregate seeds with the original map but enumerates axes from it, so axes are read from
    // the map as it was before any titles were added.
    return
      arrangeMap
      .OfType<IAxisMapElement>()
      .Aggregate(
        arrangeMap,
        (a, b) => CreateAxisTitle(a, b));
  }
}
