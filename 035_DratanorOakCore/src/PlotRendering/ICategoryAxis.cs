/*
 * Declares the category-axis contracts. The axis maps category indices to cells and positions. The
 * definition builds an axis from a plot vector and matrix info. The clustered auxiliary spans a
 * series index range.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Elements;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IClusteredPlotAuxiliary : ICategoricalPlotAuxiliary
{
    int FromSeriesIndex { get; }

    int ToSeriesIndex { get; }
}

public interface ICategoryAxis : IMajorTickAxis
{
    CategoryAxisCell GetCell(int index);

    double? GetPosition(int index);

    /// <summary>
    /// Repeats IMajorTickAxis.GetGridlines with the same signature, so a single public method in an
    /// implementation satisfies both.
    /// </summary>
    IEnumerable<Tick> GetGridlines();

    ClippedPosition GetUnclippedPosition(int index);

    double GetValueFromPosition(double position);
}

public interface ICategoryAxisDefinition
{
    ICategoryAxis CreateAxis(ICategoricalPlotVector plotVector, IMatrixInfoProvider info);
}
