/*
 * A plot auxiliary, identified by its syntax node path and stacked by ZOrder.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering;

public interface IPlotAuxiliary
{
    ISyntaxNodePath Path { get; }

    int ZOrder { get; }
}
