/*
 * Visual settings for a value axis: axis break visuals, a number label template and a style.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IValueAxisVisual : IAxisVisual
{
    ImmutableArray<AxisBreakVisual> AxisBreaks { get; }

    ChartLabelNumberTemplate LabelTemplate { get; }

    ValueAxisStyle Style { get; }
}
