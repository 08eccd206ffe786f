/*
 * Pairs a value axis definition with a category axis definition to describe a categorical plot
 * space; the constructor sets both, and neither can be changed afterwards.
 */
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Spaces;

public sealed class CategoricalPlotSpaceDefinition : IPlotSpaceDefinition
{
    public CategoricalPlotSpaceDefinition(IValueAxisDefinition valueAxis, ICategoryAxisDefinition categoryAxis)
    {
        ValueAxisDefinition = valueAxis;
        CategoryAxisDefinition = categoryAxis;
    }

    public ICategoryAxisDefinition CategoryAxisDefinition { get; }
    public IValueAxisDefinition ValueAxisDefinition { get; }
}
