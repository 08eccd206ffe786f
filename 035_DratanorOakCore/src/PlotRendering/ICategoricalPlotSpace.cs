/*
 * A plot space with one category axis and one value axis. It turns values into clipped or
 * unclipped positions, yields gridline ticks for each axis, and translates points between virtual
 * and page-relative coordinates in both directions.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.PlotRendering;

public interface ICategoricalPlotSpace : IPlotSpace
{
    ICategoryAxis CategoryAxis { get; }

    IValueAxis ValueAxis { get; }

    AuxiliarySpacing AuxiliarySpacing { get; }

    ClippedPosition ValueClippedPosition(double value);

    IEnumerable<Tick> GetCategoryGridlines();

    Point GetPageRelativePositionFromVirtualPosition(Point virtualPosition);

    IEnumerable<Tick> GetValueGridlines();

    Point GetVirtualPositionFromPageRelativePosition(Point absolutePosition);

    double ValueUnclippedPosition(double value);
}
