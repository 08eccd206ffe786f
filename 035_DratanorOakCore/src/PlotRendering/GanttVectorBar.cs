/*
 * Stores one bar's start and end times, process style, label and the syntax path to its bar
 * annotation, all fixed at construction.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Supports all of the rendering properties for the process. 
/// </summary>
public class GanttVectorBar
{
	/// <summary>
	/// The times are stored as given, with no check that start comes before end.
	/// </summary>
	public GanttVectorBar(
		DateTime start,
		DateTime end,
		SyntaxNodePath<GanttBarAnnotation> path,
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
	public SyntaxNodePath<GanttBarAnnotation> Path { get; }
	public DateTime Start { get; }
	public GanttPlotProcessStyle Style { get; }
}
