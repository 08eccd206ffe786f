/*
 * Stores a start and end time, process style, label and process annotation path, read-only after
 * construction; it mirrors GanttVectorBar except for the annotation type.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

public class GanttVectorPoint
{
	public GanttVectorPoint(
		DateTime start,
		DateTime end,
		SyntaxNodePath<GanttProcessAnnotation> path,
		GanttPlotProcessStyle style,
		ChartLabel label) {
		Start = start;
		End = end;
		Path = path;
		Style = style;
		Label = label;
	}

	public DateTime End { get; }
	public ChartLabel Label { get; }
	public SyntaxNodePath<GanttProcessAnnotation> Path { get; }
	public DateTime Start { get; }
	public GanttPlotProcessStyle Style { get; }
}
