#nullable enable

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;

using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;
using global::Grunt.Chromatics;

/// <summary>
/// Auxiliary shape containing an outlined circle around the shape and expands along with the element contained within it.
/// </summary>
public record struct CounterPlotAuxiliaryShape(
      AuxiliaryShapeKey Key
    , IAuxiliaryShapeInteractionPoint CenterPoint
    , RenderPosition RenderPosition
    , ISyntaxNodePath Path
    , ChartLabelElement Label
    , double Diameter
    , Color Fill
    , int ZOrder
    , Color LineColor
    , double LineThickness
    , Line LineStyle) : IPlotAuxiliaryShape;
