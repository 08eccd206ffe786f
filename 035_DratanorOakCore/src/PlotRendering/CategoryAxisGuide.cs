/*
 * Turns a category axis's major tick positions into page coordinates for drawing guides, and can
 * drop the tick at either end of the sequence. For horizontal charts the positions are added to
 * the page object's top edge, otherwise to its left edge, and in both cases the category offset is
 * subtracted.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public class CategoryAxisGuide : IAxisGuide
{
    private readonly ICategoryAxis _categoryAxis;
    private readonly double _categoryOffset;
    private readonly ChartDirection _chartDirection;
    private readonly Rectangle _pageObjectBounds;
    private readonly bool _skipFirstTick;
    private readonly bool _skipSecondTick;

    public CategoryAxisGuide(ICategoryAxis categoryAxis, Rectangle pageObjectBounds ,ChartDirection chartDirection, double categoryOffset, bool skipFirstTick, bool skipSecondTick)
    {
        _categoryAxis = categoryAxis;
        _pageObjectBounds = pageObjectBounds;
        _chartDirection = chartDirection;
        _categoryOffset = categoryOffset;
        _skipFirstTick = skipFirstTick;
        _skipSecondTick = skipSecondTick;
    }
    /// <summary>
    /// The two flags pick opposite ends depending on direction: when horizontal, skipFirstTick
    /// drops the first enumerated tick and skipSecondTick the last; otherwise the roles swap.
    /// </summary>
    private IEnumerable<Tick> FilterTicks(IEnumerable<Tick> ticks)
    {
        if (_skipFirstTick)
            ticks = _chartDirection == ChartDirection.Horizontal ? ticks.Skip(1) : ticks.SkipLast(1);
        if (_skipSecondTick)
            ticks = _chartDirection == ChartDirection.Horizontal ? ticks.SkipLast(1) : ticks.Skip(1);
        return ticks;
    }
    public IEnumerable<double> GetMajorTickmarks()
    {
            var ticks = FilterTicks(_categoryAxis.GetMajorTickmarks());
            // Example: horizontal, top edge 100, tick position 30 and category offset 5 give 125.
            return _chartDirection == ChartDirection.Horizontal
            ? ticks.Select(x => _pageObjectBounds.Top + x.Position - _categoryOffset) 
            : ticks.Select(x => _pageObjectBounds.Left + x.Position - _categoryOffset);
    }
}
