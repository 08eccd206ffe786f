/*
 * Adds a helper that runs an arrange-map processor on a whole package rather than on a bare map.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public partial interface IArrangeMapProcessor
{
}

public static class IArrangeMapProcessorExtensions
{
    /// <summary>
    /// Returns a copy of the package in which only ArrangeMap is replaced by the processor's
    /// result; all other members are carried over by the with expression.
    /// </summary>
    public static PlotVectorArrangePackage Process(this IArrangeMapProcessor processor,
        PlotVectorArrangePackage package)
    {
        return package with
        {
            ArrangeMap = processor.Process(package.ArrangeMap)
        };
    }
}
