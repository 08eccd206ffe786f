/*
 * Turns the user-added auxiliary shapes found under a plot node into render-ready shape records.
 * HarvestAuxiliaryShapes collects the descendant nodes carrying an auxiliary shape annotation, and
 * HarvestAuxiliaryShape sends each one to the arrow, rectangle (also used for textboxes) or
 * counter builder according to its annotation type. Each builder reads its styling, such as
 * colors, border, z-order and font size, from the property resolver at the shape's node path. The
 * rectangle and counter builders also get a label element from GetLabelElement, which renders an
 * optional label child through the syntax tree renderer. An unrecognized annotation type throws
 * NotSupportedException, and that aborts the whole harvest.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

/// <summary>
/// Provides methods for harvesting auxiliary shapes/annotations from rendered views
/// to be displayed on top of charts.
/// </summary>
/// <exception cref="NotSupportedException"></exception>
public static class AuxiliaryShapeModule
{
    /// <summary>
    /// Harvests a list of auxiliary shapes in a tree, these are added by users.
    /// </summary>
    /// <param name="syntaxTreeRenderer">Used to render generated annotations.</param>
    /// <param name="properties">Property resolver for when generating annotations if needed.</param>
    /// <param name="plotCrossNode">Node providing auxiliary render data.</param>
    /// <returns>A list of auxiliary shapes.</returns>
    public static ImmutableArray<IPlotAuxiliaryShape> HarvestAuxiliaryShapes
    (
        SyntaxTreeRenderer syntaxTreeRenderer,
        ISyntaxPropertyResolver properties,
        PlotHarvesterCrossNode? plotCrossNode
    )
    {
        // A null cross node yields no nodes, so the method returns an empty array instead of
        // failing.
        var auxShapeNodes =
            plotCrossNode?.NodePath.GetDescendents<IAuxiliaryShapeSyntaxAnnotation>() ??
            Array.Empty<SyntaxNodePath<IAuxiliaryShapeSyntaxAnnotation>>();

        // A builder returns null when the annotation is not the type it expects, and ExceptNulls
        // drops those results, so the output can be shorter than the node list.
        var auxList =
            auxShapeNodes
                .Select(x => HarvestAuxiliaryShape(x, syntaxTreeRenderer, properties))
                .ExceptNulls()
                .ToImmutableArray();

        return auxList;
    }
    
    /// <summary>
    /// Builds a rectangle with the resolved fill, border and z-order, holding the label as its
    /// child with the margin applied. The unmargined label and the margin are also passed to the
    /// content separately.
    /// </summary>
    public static AuxiliaryShapeContent CreateAuxiliaryShapeContent
    (
        ISyntaxNodePath nodePath,
        int zOrder,
        SyntaxTreeRenderer renderer,
        ISyntaxPropertyResolver properties,
        IAuxiliaryShapeTextContentSyntaxAnnotation annotation
    )
    {
        // Every style value here is resolved at the shape's own node. The label's own properties
        // live on the label node found by GetLabelElement.
        var margin = properties.ResolveValue<Thickness, MarginProperty>(nodePath);
        var fillBrush = new SolidColorBrush(properties.ResolveValue<Color, FillProperty>(nodePath));
        
        var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(nodePath);
        var borderColor = properties.ResolveValue<Color, BorderColorProperty>(nodePath);
        
        var borderLine = properties.ResolveValue<Line, LineProperty>(nodePath);
        
        var label = GetLabelElement(nodePath, renderer, properties);
        
        var rect =
            RectangleShape.Create()
                .WithBackgroundBrush(fillBrush)
                .WithBorder(borderThickness, borderColor, borderLine)
                .WithZOrder(zOrder)
                .WithChild(label.WithMargin(margin));
        
        return AuxiliaryShapeContent.Create(rect, label, margin, annotation.SizeMode);
    }
    
    private static CounterPlotAuxiliaryShape? CreateCounterAuxiliaryShape
    (
        SyntaxNodePath<IAuxiliaryShapeSyntaxAnnotation> nodePath,
        SyntaxTreeRenderer syntaxTreeRenderer,
        ISyntaxPropertyResolver properties
    )
    {
        // HarvestAuxiliaryShape only calls this for counter annotations, so the null branch is
        // reached only if the method is called with another annotation type.
        if (nodePath.Annotation is not CounterAuxiliaryShapeAnnotation annotation)
            return null;
        
        var fillColor = properties.ResolveValue<Color, FillProperty>(nodePath);
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);
        
        var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(nodePath);
        var borderLine = properties.ResolveValue<Line, LineProperty>(nodePath);
        
        var borderColor = properties.ResolveValue<Color, BorderColorProperty>(nodePath);
        
        var chartLabelElement = GetLabelElement(nodePath, syntaxTreeRenderer, properties);
        
        // GetLabelElement attaches only a TextFlow child, so this branch runs whenever a label was
        // actually rendered. It lifts the text one z-level above the counter so the fill does not
        // hide it.
        if (chartLabelElement.Child is TextFlow childTextFlow)
        {
            /*
             * Ensure display.
             */
            chartLabelElement = chartLabelElement.WithChild
            (
                childTextFlow.WithZOrder(zOrder + 1)
            );
        }
        
        // The scaled font size is clamped to this range, so a counter never renders smaller than
        // 16 or larger than 96.
        const double COUNTER_MIN_SIZE = 16;
        const double COUNTER_MAX_SIZE = 96;
        
        /*
         * There's black magic at play here, that's needed to ensure that the auxiliary shapes are shown
         * with a decent sizing before up-scaling.
         */
        const double COUNTER_SIZE_MULTIPLIER = 1.9;
        
        // The font size comes from the label element's node path, which is either the label
        // annotation node or the counter node itself when there is no label. For example, 12 × 1.9
        // = 22.8 is kept, 6 × 1.9 = 11.4 is raised to 16, and 60 × 1.9 = 114 is capped at 96.
        var textSize =
            MathUtility.Clamp
            (
                properties.ResolveValue<double, FontSizeProperty>(chartLabelElement.NodePath) * COUNTER_SIZE_MULTIPLIER,
                COUNTER_MIN_SIZE,
                COUNTER_MAX_SIZE
            );
        
        return new CounterPlotAuxiliaryShape
        (
            annotation.Key,
            annotation.CenterPoint,
            annotation.RenderPosition,
            nodePath,
            chartLabelElement,
            textSize,
            fillColor,
            zOrder,
            borderColor,
            borderThickness,
            borderLine
        );
    }
    
    /// <summary>
    /// Serves both textbox and rectangle annotations, because both are dispatched here.
    /// </summary>
    private static RectanglePlotAuxiliaryShape? CreateRectangleAuxiliaryShape
    (
        SyntaxNodePath<IAuxiliaryShapeSyntaxAnnotation> nodePath,
        SyntaxTreeRenderer syntaxTreeRenderer,
        ISyntaxPropertyResolver properties
    )
    {
        var untypedAnnotation = nodePath.Current.Annotation;
        // Any annotation that does not implement the text-content interface yields null, and the
        // harvest then drops it.
        if (untypedAnnotation is not IAuxiliaryShapeTextContentSyntaxAnnotation rectangle)
            return null;
        
        // The z-order is resolved once and given both to the content's rectangle and to the shape
        // record, so the two stay consistent.
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);
        
        var content = nodePath.Pipe(x => CreateAuxiliaryShapeContent(x, zOrder, syntaxTreeRenderer, properties, rectangle));
        
        return new RectanglePlotAuxiliaryShape
        (
            rectangle.Key,
            rectangle.Position,
            rectangle.RenderPosition,
            rectangle.SizeMode,
            nodePath,
            content,
            zOrder
        );
    }
    
    /// <summary>
    /// Arrows have no label, so this builder needs no renderer. The stroke color and width reuse
    /// the border color and border thickness properties.
    /// </summary>
    private static ArrowPlotAuxiliaryShape? CreateArrowAuxiliaryShape
    (
        SyntaxNodePath<IAuxiliaryShapeSyntaxAnnotation> nodePath,
        ISyntaxPropertyResolver properties
    )
    {
        if (nodePath.Annotation is not ArrowAuxiliaryShapeAnnotation annotation)
            return null;
        
        var color = properties.ResolveValue<Color, BorderColorProperty>(nodePath);
        var zOrder = properties.ResolveValue<int, ZOrderProperty>(nodePath);
        
        var thickness = properties.ResolveValue<double, BorderThicknessProperty>(nodePath);
        var line = properties.ResolveValue<Line, LineProperty>(nodePath);
        
        return new ArrowPlotAuxiliaryShape
        (
            annotation.Key,
            annotation.FromPoint,
            annotation.ToPoint,
            annotation.StartCap,
            annotation.EndCap,
            annotation.RenderPosition,
            nodePath,
            color,
            zOrder,
            thickness,
            line
        );
    }
    
    /// <summary>
    /// Falls back step by step. With no label child it returns an empty label at the shape node.
    /// With a label child but no inner node, it returns an empty label at the label node. Otherwise
    /// it renders the inner node and attaches the result only if that result is a TextFlow.
    /// </summary>
    private static ChartLabelElement GetLabelElement(ISyntaxNodePath path, SyntaxTreeRenderer syntaxTreeRenderer, ISyntaxPropertyResolver properties)
    {
        /*
             * Extract child.
             */
            var labelAnnotationNodePath = path.GetDirectDescendents().ExclusiveOrDefault();
            
            // The property pattern rejects both a null path and a child whose annotation is not a
            // label annotation.
            if (labelAnnotationNodePath is not { Current.Annotation: AuxiliaryShapeLabelAnnotation })
                return ChartLabelElement.Create(path);
            
            var labelInternalPath = labelAnnotationNodePath.GetDirectDescendents().ExclusiveOrDefault();
            
            if (labelInternalPath is null)
                return ChartLabelElement.Create(labelAnnotationNodePath);
            
            var label = syntaxTreeRenderer.RenderNode(labelInternalPath, properties);

            // A rendered element that is not a TextFlow is discarded, and the label is left
            // without a child.
            if (label is not TextFlow) 
                return ChartLabelElement.Create(labelAnnotationNodePath);
            return ChartLabelElement.Create(labelAnnotationNodePath)
                .WithChild(label);
    }

    /// <summary>
    /// Textbox and rectangle annotations share one builder. Any other annotation type throws, which
    /// ends the harvest of the entire plot rather than skipping that shape.
    /// </summary>
    private static IPlotAuxiliaryShape? HarvestAuxiliaryShape(SyntaxNodePath<IAuxiliaryShapeSyntaxAnnotation> nodePath, SyntaxTreeRenderer syntaxTreeRenderer, ISyntaxPropertyResolver properties)
    {
        return nodePath.Annotation switch
        {
            ArrowAuxiliaryShapeAnnotation => CreateArrowAuxiliaryShape(nodePath, properties),
            TextboxAuxiliaryShapeAnnotation => CreateRectangleAuxiliaryShape(nodePath, syntaxTreeRenderer, properties),
            RectangleAuxiliaryShapeAnnotation => CreateRectangleAuxiliaryShape(nodePath, syntaxTreeRenderer, properties),
            CounterAuxiliaryShapeAnnotation => CreateCounterAuxiliaryShape(nodePath, syntaxTreeRenderer, properties),
            _ => throw new NotSupportedException("Unrecognized auxiliary")
        };
    }
}
