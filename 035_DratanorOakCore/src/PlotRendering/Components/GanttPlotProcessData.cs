using Dratanor.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.PlotRendering.Components;

/// <summary>
/// Data that describes a single gantt chart process.
/// </summary>
public record GanttPlotProcessData(
    DateTime Start,
    DateTime End,
    IRenderArtifact Artifact,
    DateTime ClippedStart,
    DateTime ClippedEnd,
    IRenderArtifact ClippedArtifact,
    SyntaxNodePath<GanttProcessAnnotation> NodePath,
    IEnumerable<IRenderArtifact> LabelArtifacts);
