#nullable enable

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;

using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using global::Grunt.Chromatics;

public record struct ArrowPlotAuxiliaryShape(
      AuxiliaryShapeKey Key
    , IAuxiliaryShapeInteractionPoint From
    , IAuxiliaryShapeInteractionPoint To
    , CapStyle StartCap
    , CapStyle EndCap
    , RenderPosition RenderPosition
    , ISyntaxNodePath Path
    , Color Color
    , int ZOrder
    , double LineThickness
    , Line LineStyle) : IPlotAuxiliaryShape;
