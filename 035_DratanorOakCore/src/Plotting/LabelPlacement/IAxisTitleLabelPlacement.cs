/*
 * A label placement for axis titles that measures the spacing a title needs, given the axis
 * position, the title label and a margin.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Plotting.LabelPlacement;

public interface IAxisTitleLabelPlacement : ILabelPlacement
{
    SpacingData MeasureTitleSpacing(Position axisPosition, ChartLabel axisTitle, double margin);
}
