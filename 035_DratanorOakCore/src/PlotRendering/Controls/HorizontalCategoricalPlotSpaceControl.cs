/*
 * Arranges and measures a categorical plot whose vectors run horizontally. The constructor wraps
 * every vector in its own control once, and those same controls serve arranging, measuring and the
 * Vectors property. Arranging hands them to the categorical space module together with the
 * category and value axis definitions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Artifacts;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.Controls;

public sealed class HorizontalCategoricalPlotSpaceControl : ICategoricalPlotControl
{
    private readonly IPlot<CategoricalPlotSpaceDefinition, PlotVectorHorizontal> _plot;
    private readonly ImmutableArray<HorizontalCategoricalPlotVectorControl> _vectors;
    
    public HorizontalCategoricalPlotSpaceControl(IPlot<CategoricalPlotSpaceDefinition, PlotVectorHorizontal> plot)
    {
        _plot = plot;
        _vectors = _plot.Vectors.Select(HorizontalCategoricalPlotVectorControl.Create).ToImmutableArray();
    }
    
    public IPlot Plot => _plot;

    public IEnumerable<ICategoricalArrangablePlotVectorControl> Vectors => _vectors;

    public IPlotControlArrangeData Arrange(IMatrixInfoProvider info, object? data)
    {
        var plotPackage = new PlotArrangePackage(_plot, info);
        // The plot's space definition must be categorical; any other kind throws before any vector
        // is arranged.
        if (plotPackage.Plot.SpaceDefinition is not CategoricalPlotSpaceDefinition categoricalSpaceDefinition)
        {
            throw new InvalidOperationException();
        }
        // Data that is not an arrange map is treated as an empty map instead of failing.
        var plotArrange = (data as IPlotArrangeMap) ?? PlotArrangeMap.Empty;
        var plotControlArrangeData = CategoricalSpaceModule.ArrangePlotVectorControls(plotPackage, _vectors, info,
            categoricalSpaceDefinition.CategoryAxisDefinition, categoricalSpaceDefinition.ValueAxisDefinition,
            plotArrange);
        var localArrangeData = plotControlArrangeData.ToImmutableArray();
        return new PlotControlArrangeData(localArrangeData);
    }

    /// <summary>
    /// Starts from empty spacing and keeps, part by part, the largest spacing any vector asks for;
    /// with no vectors the result stays empty.
    /// </summary>
    public SpacingData Measure() => _vectors.Aggregate(SpacingData.Empty, 
        (a, x) => a.PartwiseMax(x.Measure(_plot.SpaceDefinition)));
}
