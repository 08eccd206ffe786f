/*
 * Groups the data for one Gantt milestone: its date and location, a main and a line render
 * artifact, the annotation's syntax path, and a label point.
 */
using System;
using Dratanor.Elements;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Record equality compares all six components.
/// </summary>
public record GanttPlotMilestoneData(DateTime DateTime, GanttMilestoneLocation Location, IRenderArtifact Artifact, IRenderArtifact LineArtifact, SyntaxNodePath<GanttMilestoneAnnotation> NodePath, PositionableLabelPoint Label);
