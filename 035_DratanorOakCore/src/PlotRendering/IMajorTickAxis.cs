/*
 * An axis that supplies both gridline ticks and major tickmark ticks.
 */
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IMajorTickAxis
{
    IEnumerable<Tick> GetGridlines();

    IEnumerable<Tick> GetMajorTickmarks();
}
