/*
 * Describes an auxiliary shape on a plot: its key, its syntax node path, its ZOrder for stacking
 * and its render position.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;

public interface IPlotAuxiliaryShape
{
    AuxiliaryShapeKey Key { get; }

    ISyntaxNodePath Path { get; }

    int ZOrder { get; }

    RenderPosition RenderPosition { get; }
}
