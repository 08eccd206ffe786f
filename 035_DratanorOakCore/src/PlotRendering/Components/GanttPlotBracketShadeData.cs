/*
 * Holds a Gantt bracket shade's two render artifacts, one marked unclipped, with the syntax path
 * to its annotation.
 */
using Dratanor.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Record equality compares all three components.
/// </summary>
public record GanttPlotBracketShadeData(IRenderArtifact Artifact, IRenderArtifact ArtifactUnclipped, SyntaxNodePath<GanttBracketShadeAnnotation> NodePath);
