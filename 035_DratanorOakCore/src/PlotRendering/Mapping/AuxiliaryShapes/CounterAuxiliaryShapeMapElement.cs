/*
 * Places a round counter marker around a centre point and draws it as an ellipse. The bounds are a
 * square whose side is the shape's diameter, raised to at least 8, and they are worked out once
 * when the element is created. Render works them out again around the shifted centre. Two counters
 * count as the same element when their shapes' node paths match.
 */
using Vector = Dratanor.Library.Geometry.Vector;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Numerics;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation.Mathematics;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;

public sealed class CounterAuxiliaryShapeMapElement : IRenderableMapElement, ICollidablePlotElement
{
    public CounterPlotAuxiliaryShape AuxiliaryShape { get; }

    public Rectangle BoundingBox => Bounds;
    public Rectangle Bounds { get; }
    public Vector2 CenterPoint { get; }
    
    public IEnumerable<Rectangle> Primitives => [Bounds];
    
    /// <summary>
    /// Bounds are fixed here from the unshifted centre; rendering uses the offset centre instead.
    /// </summary>
    public static CounterAuxiliaryShapeMapElement Create(Vector2 centerPoint, CounterPlotAuxiliaryShape auxiliaryShape)
    {
        var bounds = CalculateBounds(auxiliaryShape.Diameter, (Point)centerPoint);
        return new CounterAuxiliaryShapeMapElement(centerPoint, bounds, auxiliaryShape);
    }

    private CounterAuxiliaryShapeMapElement(Vector2 centerPoint, Rectangle bounds,
        CounterPlotAuxiliaryShape auxiliaryShape)
    {
        CenterPoint = centerPoint;
        Bounds = bounds;
        AuxiliaryShape = auxiliaryShape;
    }
    
    public bool IsSame(ICollidablePlotElement? other) 
        => other is CounterAuxiliaryShapeMapElement otherCounter && otherCounter.AuxiliaryShape.Path.NodePathIsSame(AuxiliaryShape.Path);
    
    /// <summary>
    /// For example, a diameter of 5 is raised to 8, giving an 8 by 8 square centred on the point; a
    /// diameter of 20 stays at 20.
    /// </summary>
    public static Rectangle CalculateBounds(double diameter, Point centerPoint)
    {
        diameter = Math.Max(diameter, 8);
        var size = new Size(diameter, diameter);
        return Rectangle.CenteredOn(centerPoint, size);
    }

    /// <summary>
    /// Rebuilds the square around the shifted centre, so the drawn ellipse uses the same minimum
    /// size of 8 as the stored bounds.
    /// </summary>
    public IEnumerable<IRenderArtifact> Render(Vector offset, Rectangle clipBounds)
    {
        var point = (Point)CenterPoint + offset;
        var diameter = AuxiliaryShape.Diameter;
        var bounds = CalculateBounds(diameter, point);
        var brush = new SolidColorBrush(AuxiliaryShape.Fill);
        var pen = Pen.Create(AuxiliaryShape.LineColor, AuxiliaryShape.LineThickness);
        // The shape's fill colour becomes a solid brush and its line colour and thickness become
        // the outline pen.
        return ImmutableArray.Create(new EllipseArtifact(bounds, AuxiliaryShape.ZOrder, brush, pen));
    }
}
