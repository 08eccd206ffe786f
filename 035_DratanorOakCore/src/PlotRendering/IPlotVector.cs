/*
 * Declares the core plot-vector contracts. The vector has auxiliary shapes, a kind and a primary
 * index. One component takes plot and vector arrange packages and returns an updated vector
 * package. A generic component renders artifacts from plot and vector data. A control measures its
 * vector against a space definition.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlotVector
{
    ImmutableArray<IPlotAuxiliaryShape> AuxiliaryShapes { get; }
    
    PlotKind PlotKind { get; }

    int PrimaryIndex { get; }
}

public interface IPlotVectorComponent
{
    PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage);
}

public interface IPlotVectorComponent<TPlotPackage, TVectorPackage>
{
    IEnumerable<IRenderArtifact> Render(TPlotPackage plotData, TVectorPackage vectorData);
}

public interface IPlotVectorControl
{
    IPlotVector PlotVector { get; }

    SpacingData Measure(IPlotSpaceDefinition definition);
}
