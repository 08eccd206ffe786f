/*
 * Acts as a placeholder pointer that gives no data until resolved against a node path. To resolve,
 * it finds the plot made by the same producer as the current node. For 100% stacked kinds it
 * returns the constant 1. Otherwise it collects, for each category, the series at the current
 * plot's vector index and hands them to a radar-normalized or plain average pointer.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>Average of series values within the current plot.</summary>
public sealed class SeriesAverageDataPointer : IDataPointer
{
    /// <summary>
    /// Shared single instance; the private constructor stops other instances from being created.
    /// </summary>
    public static readonly SeriesAverageDataPointer Instance = new SeriesAverageDataPointer();

    private SeriesAverageDataPointer()
    {
    }

    public Dratanor.Data.Infrastructure.Text GetData(ISyntaxAmbientContext ambientContext)
    {
        // Gives null until resolved.
        return null;
    }

    public IDataPointer Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
    {
        var root = path.GetRoot();
        var producer = path.Current.Annotation.Producer;
        var currentPlot = root.GetDescendents<IPlotSyntaxAnnotation>().FirstOrDefault(x => x.Annotation.Producer == producer);
        // With no plot from this producer, resolving gives null.
        if (currentPlot is null)
            return null;

        var plotAnnotation = currentPlot.Annotation;
        if (Is100Plot(plotAnnotation.PlotKind))
            return new ConcreteDataPointer(1);

        var currentIndex = currentPlot.GetPlotVectorIndex();
        // Gives one array per category with the resolved series pointers at the current vector
        // index, with null results removed. First throws if a category has no direct plot child.
        ImmutableArray<ImmutableArray<IDataPointer>> dataPointers = root
            .GetDescendents<PlotCategoryAnnotation>()
            .Where(x => x.Annotation.Producer.Equals(producer))
            .Select(x => x.GetDirectDescendents<IPlotSyntaxAnnotation>().First())
            .Select(x => x.GetDescendents<IPlotSeriesAnnotation>()
                .Where(a => a.Annotation.Producer == producer && a.GetPlotVectorIndex() == currentIndex)
                .Select(d => d.Annotation.DataPointer.Resolve(d, constraint))
                .ExceptNulls()
                .ToImmutableArray())
            .ToImmutableArray();

        if (plotAnnotation is RadarPlotSyntaxAnnotation radar && radar.Normalize)
            return new RadarNormalizedAverageDataPointer(dataPointers);

        return new AverageDataPointer(dataPointers, plotAnnotation.PlotKind);
    }

    private static bool Is100Plot(PlotKind plotKind)
    {
        return plotKind switch
        {
            PlotKind.Stacked100Column or PlotKind.Stacked100Bar or PlotKind.Stacked100AreaPlot
                or PlotKind.Mekko100 => true,
            _ => false
        };
    }
}
