/*
 * Record pairing an axis-break annotation's node path with its computed break geometry and
 * z-order.
 */
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

public record AxisBreakData(SyntaxNodePath<AxisBreakAnnotation> NodePath, GeometryModule.PlotBreakGeometry PlotBreak, int ZOrder);
