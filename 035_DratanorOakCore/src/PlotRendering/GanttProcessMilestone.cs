/*
 * Holds one milestone's date and time, location, style, label and the syntax path to its milestone
 * annotation, all set once by the constructor and exposed read-only.
 */
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Unlike the record types beside it, this is a plain class, so two instances with equal values
/// stay unequal under default reference equality.
/// </summary>
public class GanttProcessMilestone
{
	public GanttProcessMilestone(
		DateTime dateTime,
		GanttMilestoneLocation location,
		SyntaxNodePath<GanttMilestoneAnnotation> path,
		GanttPlotMilestoneStyle style,
		ChartLabel label) {
		DateTime = dateTime;
		Location = location;
		Path = path;
		Style = style;
		Label = label;
	}

	public DateTime DateTime { get; }
	public ChartLabel Label { get; }
	public GanttMilestoneLocation Location { get; }
	public SyntaxNodePath<GanttMilestoneAnnotation> Path { get; }
	public GanttPlotMilestoneStyle Style { get; }
}
