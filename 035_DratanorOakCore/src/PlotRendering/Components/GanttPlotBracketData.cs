/*
 * Immutable record bundling one Gantt bracket's time span with its render artifacts, shade, label
 * and syntax path to its annotation.
 */
using System;
using Dratanor.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering.Components
{
	/// <summary>
	/// As a positional record, two instances are equal only when all seven components compare
	/// equal.
	/// </summary>
	public record GanttPlotBracketData(DateTime From,
									   DateTime To,
									   IRenderArtifact BracketArtifact,
									   IRenderArtifact BracketArtifactUnclipped,
									   GanttPlotBracketShadeData Shade,
									   PositionableLabelPoint Label,
									   SyntaxNodePath<GanttBracketAnnotation> NodePath);
}
