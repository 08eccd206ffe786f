/*
 * Stands for the sum of every series in the enclosing plot. GetData yields nothing until the
 * pointer is resolved. Resolve finds the closest plot above the path, resolves each direct series
 * child's own data pointer with the same constraint, and wraps the results in a SumDataPointer.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class SumSeriesDataPointer : IDataPointer
{
    /// <summary>
    /// Holds no state, so one shared instance serves every use.
    /// </summary>
    public static readonly SumSeriesDataPointer Instance = new();
    
    private SumSeriesDataPointer()
    {
    }

    /// <summary>
    /// The unresolved pointer carries no data; callers must go through Resolve to obtain a summable
    /// pointer.
    /// </summary>
    public Text? GetData(ISyntaxAmbientContext ambientContext)
    {
        return null;
    }

    public IDataPointer? Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
    {
        SyntaxNodePath<IPlotSyntaxAnnotation>? plotNode = path.GetClosest<IPlotSyntaxAnnotation>();

        // Outside a plot there are no series to sum, so resolution fails with null.
        if (plotNode is null)
        {
            return null;
        }

        // Only direct descendants are taken, so series nested further down are not included.
        var seriesNodes = plotNode.GetDirectDescendents<IPlotSeriesAnnotation>();
        var builder = ImmutableArray.CreateBuilder<IDataPointer>();

        foreach (var descendent in seriesNodes)
        {
            // Each series is resolved against its own path, so its pointer sees that series'
            // position rather than the original path.
            IDataPointer? dataPointer = descendent.Annotation.DataPointer.Resolve(descendent, constraint);

            // Series whose pointers cannot be resolved are left out of the sum. If none resolve,
            // the sum pointer is empty and yields 0.
            if (dataPointer is not null)
            {
                builder.Add(dataPointer);
            }
        }

        return new SumDataPointer(builder.ToImmutable());
    }
}
