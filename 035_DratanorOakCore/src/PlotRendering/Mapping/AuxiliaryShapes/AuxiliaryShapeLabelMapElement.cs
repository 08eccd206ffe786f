/*
 * Places a label on a counter shape, reusing that shape's bounds and auxiliary shape. The label is
 * drawn inside those bounds. A separate gizmo rectangle is sized to the label's own text and
 * centred on the same point. Two labels count as the same element when their shapes' node paths
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Foundation.Mathematics;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;

public sealed class AuxiliaryShapeLabelMapElement : IRenderableMapElement, ICollidablePlotElement
{
    private ChartLabelElement Label { get; }

    private Rectangle? _gizmoBounds;
    
    /// <summary>
    /// The label takes over the parent counter's bounds, so it occupies exactly the counter's area.
    /// </summary>
    public static AuxiliaryShapeLabelMapElement Create(CounterAuxiliaryShapeMapElement parent, ChartLabelElement label)
    {
        return new AuxiliaryShapeLabelMapElement(parent.Bounds, parent.AuxiliaryShape, label);
    }
    
    private AuxiliaryShapeLabelMapElement(Rectangle bounds, IPlotAuxiliaryShape auxiliaryShape,  ChartLabelElement label)
    {
        Bounds = bounds;
        Label  = label;
        Auxiliary = auxiliaryShape;
    }
    
    /// <summary>
    /// Measures the text with unlimited space to get its natural size; negative sizes are raised to
    /// zero, and a child that is not a text flow measures as zero by zero.
    /// </summary>
    private static Size MeasureLabel(ChartLabelElement label)
    {
        if (label.Child is TextFlow textFlow)
        {
            var measure = textFlow.Measure(Size.Infinite);
            var desiredSize = measure.DesiredSize;
            var width       = Math.Max(desiredSize.Width,  0);
            var height      = Math.Max(desiredSize.Height, 0);
            return new Size(width, height);
        }
        return new Size(0, 0);
    }

    public IPlotAuxiliaryShape Auxiliary { get; }
    
    public Rectangle BoundingBox => Bounds;
    public Rectangle Bounds { get; }
    
    /// <summary>
    /// Computed on first use and cached, since bounds and label never change after construction.
    /// </summary>
    public Rectangle GizmoBounds => _gizmoBounds ??= Rectangle.CenteredOn(Bounds.Center, MeasureLabel(Label));

    public IEnumerable<Rectangle> Primitives => [ Bounds ];

    public bool IsSame(ICollidablePlotElement? other) 
        => other is AuxiliaryShapeLabelMapElement otherLabel && otherLabel.Auxiliary.Path.NodePathIsSame(Auxiliary.Path);

    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        // Empty bounds draw nothing and skip measuring the label.
        if (Bounds.IsEmpty) return [];
        var measureResult = Label.Measure(Bounds.Size);
        var arrangeResult = Label.Arrange(measureResult, Bounds);
        // A null render result yields no artifacts.
        return Label.Render(arrangeResult, (Point)offset)?.GetOrderedArtifactsRecursive() ?? [];
    }
}
