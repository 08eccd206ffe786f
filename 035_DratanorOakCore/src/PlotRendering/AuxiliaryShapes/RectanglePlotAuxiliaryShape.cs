/*
 * Describes a rectangle auxiliary shape as a value record: key, anchor position, render position,
 * sizing mode, syntax path, content and z-order.
 */
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;

public record struct RectanglePlotAuxiliaryShape(
    AuxiliaryShapeKey Key,
    IAuxiliaryShapeInteractionPoint Position,
    RenderPosition RenderPosition,
    IAuxiliaryShapeSizeMode SizeMode,
    ISyntaxNodePath Path,
    AuxiliaryShapeContent Content,
    int ZOrder) : IPlotAuxiliaryShape;
