/*
 * Declares a Gantt axis gizmo source built from a GanttDateAxis, and a Gantt plot gizmo source
 * with no data.
 */
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering;

public sealed class GanttPlotAxisGizmoSource : IGizmoSource
{
	public GanttPlotAxisGizmoSource(GanttDateAxis axis)
	{
		// The check runs before axis.NodePath is read, so a null axis raises ArgumentNullException
		// rather than NullReferenceException.
		Axis = axis ?? throw new ArgumentNullException(nameof(axis));
		NodePath = axis.NodePath;
	}

	public GanttDateAxis Axis { get; }

	public ISyntaxNodePath NodePath { get; }
}

public sealed class GanttPlotGizmoSource : IGizmoSource
{
	public GanttPlotGizmoSource()
	{
	}
}
