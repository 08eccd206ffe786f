/*
 * Resolves a node's color from the fill property of the series it belongs to, falling back to
 * black when no series encloses the node. ResolveValue delegates to ResolveColor with the chained
 * resolver's path. The strategy has no state, so any two instances are equal.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization.Composites;
using System;
using System.Linq;

namespace Dratanor.Oak.Core.SyntaxStructure;


public sealed class PlotSeriesBindingStrategy : IColorBindingStrategy, IEquatable<IColorBindingStrategy>
{
    public bool Equals(IColorBindingStrategy? other)
    {
        return other is PlotSeriesBindingStrategy;
    }

    public global::Grunt.Chromatics.Color ResolveColor(ISyntaxAmbientContext ambientContext, ISyntaxNodePath path, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // A node inside a full series takes the fill of the first plot series anywhere under the
        // root with the same key. If none matches, the closest plot series is tried next.
        var closestFullSeries = path.GetClosest<FullSeriesAnnotation>();
        if (closestFullSeries is not null)
        {
            var seriesPath = path.GetRoot().GetDescendents<PlotSeriesAnnotation>().Where(x => x.Annotation.Key == closestFullSeries.Annotation.Key).FirstOrDefault();
            if (seriesPath is not null)
            {
                return properties.ResolveValue<global::Grunt.Chromatics.Color, FillProperty>(seriesPath, ambientContext, calculations);
            }
        }
        var closestSeries = path.GetClosest<IPlotSeriesAnnotation>();
        if (closestSeries is not null)
        {
            return properties.ResolveValue<global::Grunt.Chromatics.Color, FillProperty>(closestSeries, ambientContext, calculations);
        }
        // Reached when neither a full series nor a plot series encloses the path.
        return global::Grunt.Chromatics.Colors.Black;
    }

    public global::Grunt.Chromatics.Color ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<global::Grunt.Chromatics.Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
       return ResolveColor(ambientContext, chainedProperty.Path, properties, calculations);
    }


    public sealed class Serializer : CompositeSerializer<PlotSeriesBindingStrategy>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
