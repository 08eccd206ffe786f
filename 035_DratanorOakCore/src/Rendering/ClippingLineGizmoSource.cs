/*
 * Record struct around a clipping axis map element whose node path is taken from that element's
 * clipping axis style.
 */
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering;

public record struct ClippingLineGizmoSource(ClippingAxisMapElement MapElement) : INodeGizmoSource
{
	public ISyntaxNodePath NodePath => MapElement.ClippingAxisStyle.NodePath;
}
