/*
 * A rule that takes a page object, a point, the chart direction and a logical value axis and
 * returns an optional double for an axis break. Callers must handle a null result.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Axes;

public interface IAxisBreakRule
{
    double? Resolve(PageObjectKey pageObjectKey, Point point, ChartDirection chartDirection,
        ValueAxisKey logicalValueAxisKey);
}
