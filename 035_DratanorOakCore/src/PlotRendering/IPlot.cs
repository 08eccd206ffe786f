/*
 * Declares a plot in three layers. The untyped form has a definition key, a space definition,
 * vectors and Merge. The second form adds typing by space definition. The third adds typing by
 * both space and vector type.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlot
{
    PlotDefinitionKey PlotDefinitionKey { get; }

    ImmutableArray<IPlotVector> PlotVectors { get; }

    IPlotSpaceDefinition SpaceDefinition { get; }

    IPlot Merge(IPlot plot);
}

public interface IPlot<TSpace> : IPlot where TSpace : IPlotSpaceDefinition
{
    /// <summary>
    /// Uses new to hide the untyped SpaceDefinition behind a TSpace-typed one. An implementation
    /// therefore supplies the base member separately, for example through explicit interface
    /// implementation.
    /// </summary>
    new TSpace SpaceDefinition { get; }

    ImmutableArray<IPlotVector<TSpace>> SpaceVectors { get; }
}

public interface IPlot<TSpace, TVector> : IPlot<TSpace>
    where TSpace : IPlotSpaceDefinition
    where TVector : IPlotVector<TSpace>
{
    ImmutableArray<TVector> Vectors { get; }
}
