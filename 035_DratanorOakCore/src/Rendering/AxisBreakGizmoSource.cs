/*
 * Carries what drawing an axis break gizmo needs: the break's syntax node path, the break
 * geometries, chart direction, size, value axis and origin, all fixed at construction. From each
 * AxisBreakData only its PlotBreak geometry is kept.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using static Dratanor.Oak.Core.PlotRendering.Modules.GeometryModule;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Library.Geometry;

namespace Dratanor.Oak.Core.Rendering;

public sealed class AxisBreakGizmoSource : INodeGizmoSource
{
	public AxisBreakGizmoSource
	(
		SyntaxNodePath<AxisBreakAnnotation> axisBreakNode,
		ImmutableArray<AxisBreakData> gizmoData,
		ChartDirection chartDirection,
		Size size,
		IValueAxis valueAxis,
		double origin
	)
	{
		AxisBreakNode = axisBreakNode;
		// Select is lazy, so Cuts reruns the projection on each enumeration; because the source is
		// an ImmutableArray, every run yields the same geometries.
		Cuts = gizmoData.Select(x => x.PlotBreak);
		ChartDirection = chartDirection;
		Size = size;
		ValueAxis = valueAxis;
		Origin = origin;
	}

	public SyntaxNodePath<AxisBreakAnnotation> AxisBreakNode { get; }

	public ChartDirection ChartDirection { get; }

	public IEnumerable<PlotBreakGeometry> Cuts { get; }

	/// <summary>
	/// Delegates to the typed path, so both views of the node stay identical.
	/// </summary>
	public ISyntaxNodePath NodePath
		=> AxisBreakNode.NodePath;

	public double Origin { get; }

	public Size Size { get; }

	public IValueAxis ValueAxis { get; }
}
