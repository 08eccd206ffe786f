/*
 * Gathers everything drawn on one horizontal row: its points, bars, milestones and brackets, plus
 * the row's index, indentation, margin and source syntax node path. The element collections are
 * immutable arrays fixed at construction, and GanttVector holds these rows in its Lines array.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Foundation.Memory;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// A horizontal line of the gantt chart
/// </summary>
public class GanttVectorLine
{
	public GanttVectorLine(
		int index,
		ImmutableArray<GanttVectorPoint> points,
		ImmutableArray<GanttVectorBar> bars,
		ImmutableArray<GanttProcessMilestone> milestones,
		ImmutableArray<GanttPlotBracket> brackets,
		SyntaxNodePath<IPlotSyntaxAnnotation> nodePath,
		int indentation,
		Thickness margin) {
		// The index is stored unchecked, so its uniqueness and order across the rows of a
		// GanttVector depend on the caller.
		Index = index;
		Points = points;
		Bars = bars;
		Milestones = milestones;
		Brackets = brackets;
		NodePath = nodePath;
		Indentation = indentation;
		Margin = margin;
	}

	public ImmutableArray<GanttVectorBar> Bars { get; }
	public ImmutableArray<GanttPlotBracket> Brackets { get; }
	public int Indentation { get; }
	public int Index { get; }
	public Thickness Margin { get; }
	public ImmutableArray<GanttProcessMilestone> Milestones { get; }
	public SyntaxNodePath<IPlotSyntaxAnnotation> NodePath { get; }
	public ImmutableArray<GanttVectorPoint> Points { get; }
}
