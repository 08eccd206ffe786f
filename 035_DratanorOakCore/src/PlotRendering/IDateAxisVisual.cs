/*
 * Visual settings for a date axis: label template, style, and per-level collections for label and
 * tickmark visibility.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IDateAxisVisual : IAxisVisual
{
    ChartLabelDateTemplate LabelTemplate { get; }

    AxisLevelCollection LabelVisibility { get; }

    DateAxisStyle Style { get; }

    AxisLevelCollection TickmarkVisibility { get; }
}
