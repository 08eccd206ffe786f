/*
 * Arranges a vertical categorical plot by passing the vector controls, the category and value axis
 * definitions and any arrange map received as data to CategoricalSpaceModule. Measure takes the
 * part-wise maximum of every vector's spacing needs.
 */
using System.Collections.Immutable;
using System.Collections.Generic;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.Controls;

public sealed class VerticalCategoricalPlotSpaceControl : ICategoricalPlotControl
{
    private readonly IPlot<CategoricalPlotSpaceDefinition, PlotVectorVertical> _plot;
    private readonly ImmutableArray<VerticalCategoricalPlotVectorControl> _vectors;
    
    public VerticalCategoricalPlotSpaceControl(IPlot<CategoricalPlotSpaceDefinition, PlotVectorVertical> plot)
    {
        _plot = plot ?? throw new ArgumentNullException(nameof(plot));
        _vectors = _plot.Vectors.Select(VerticalCategoricalPlotVectorControl.Create).ToImmutableArray();
    }

    public IPlot Plot => _plot;
    
    public IEnumerable<ICategoricalArrangablePlotVectorControl> Vectors => _vectors;

    public IPlotControlArrangeData Arrange(IMatrixInfoProvider info, object? data)
    {
        var package = new PlotArrangePackage(_plot, info);
        var plotSpaceDef = package.Plot.SpaceDefinition;
        // Any data that is not an IPlotArrangeMap, null included, falls back to the empty map.
        var plotMap = data as IPlotArrangeMap ?? PlotArrangeMap.Empty;

        // Recovers the categorical definition from the package's plot, and throws for any other
        // definition type.
        if (plotSpaceDef is not CategoricalPlotSpaceDefinition definition)
        {
            throw new InvalidOperationException();
        }
        
        return new PlotControlArrangeData(CategoricalSpaceModule.ArrangePlotVectorControls(
            package,
            _vectors,
            info,
            definition.CategoryAxisDefinition,
            definition.ValueAxisDefinition,
            plotMap).ToImmutableArray());
    }

    /// <summary>
    /// Starts from empty spacing and merges each vector's measurement by part-wise maximum, so
    /// every part of the result covers the largest demand any vector made.
    /// </summary>
    public SpacingData Measure() =>
        _vectors.Aggregate(SpacingData.Empty,
            (a, x) => a.PartwiseMax(x.Measure(_plot.SpaceDefinition)));
}
