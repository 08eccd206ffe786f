/*
 * A data point within a given plot space type, carrying its label and syntax node path.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlotDataPoint<TSpace> where TSpace : IPlotSpaceDefinition
{
    ChartLabel Label { get; }

    ISyntaxNodePath NodePath { get; }
}
