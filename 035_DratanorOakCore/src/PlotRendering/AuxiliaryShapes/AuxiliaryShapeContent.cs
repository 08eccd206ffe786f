/*
 * Pairs a shape element with its label and measures both lazily, caching each size after its first
 * read. ContentSize measures the label's text flow in unbounded space and removes the margin.
 * ShapeSize measures the shape under the size mode: auto width takes its height from the label
 * plus margin, auto height fixes only the width, and fixed size constrains both.
 */
#nullable enable

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;

using System;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

/// <summary>
/// Pairs an auxiliary shape element with its label and lazily measures
/// the size of the label content and of the surrounding shape.
/// </summary>
public sealed class AuxiliaryShapeContent
{
    /// <summary>
    /// Both caches stay null until the matching size property is first read, so later changes to
    /// the label or shape are not reflected.
    /// </summary>
    private Size? _contentSize;
    private Size? _shapeSize;

    /// <summary>
    /// Creates a content holder for the supplied shape, label, margin and size mode.
    /// </summary>
    public static AuxiliaryShapeContent Create(
          Shape shapeElement
        , ChartLabelElement element
        , Dratanor.Elements.Primitives.Thickness margin
        , IAuxiliaryShapeSizeMode sizeMode)
        => new(shapeElement, element, margin, sizeMode);

    private AuxiliaryShapeContent(
          Shape shapeElement
        , ChartLabelElement element
        , Dratanor.Elements.Primitives.Thickness margin
        , IAuxiliaryShapeSizeMode sizeMode)
    {
        this.Element = shapeElement;
        this.LabelElement = element;
        this.Margin = margin;
        this.SizeMode = sizeMode;
    }

    private Dratanor.Elements.Primitives.Thickness Margin { get; }

    private IAuxiliaryShapeSizeMode SizeMode { get; }

    public Size ContentSize => this._contentSize ??= this.MeasureContent();

    public static Size DefaultSize => new(55, 20);

    public ChartLabelElement LabelElement { get; }

    public Shape Element { get; }

    public Size ShapeSize => this._shapeSize ??= this.MeasureShape();

    private Size MeasureContent()
    {
        if (this.LabelElement.Child is TextFlow textFlow)
        {
            MeasureResult content = textFlow.Measure(Size.Infinite);

            // For a 100x30 text flow with a margin of 5 on every side, this gives 90x20; values
            // are clamped so large margins never yield a negative size.
            return new Size(
                  Math.Max(content.DesiredSize.Width - this.Margin.Left - this.Margin.Right, 0)
                , Math.Max(content.DesiredSize.Height - this.Margin.Top - this.Margin.Bottom, 0));
        }

        return new Size(0, 0);
    }

    private Size MeasureShape()
    {
        MeasureResult measure = this.SizeMode switch
        {
              AutoWidthSizeMode _ => this.MeasureShapeWithAutoWidth()
            , AutoHeightSizeMode sizeMode => this.Element.Measure(new Size(sizeMode.Width, double.PositiveInfinity))
            , FixedSizeMode sizeMode => this.Element.Measure(new Size(sizeMode.Width, sizeMode.Height))
            , _ => throw new NotImplementedException(),
        };

        return measure.DesiredSize;
    }

    private MeasureResult MeasureShapeWithAutoWidth()
    {
        // Falls back to the default height of 20 when the label child is not a TextFlow.
        var height = AuxiliaryShapeContent.DefaultSize.Height;

        if (this.LabelElement.Child is TextFlow textFlow)
        {
            MeasureResult content = textFlow.Measure(Size.Infinite);
            // Unlike MeasureContent, the margin is added here, so the shape fits the text plus its
            // padding.
            height = content.DesiredSize.Height + this.Margin.Top + this.Margin.Bottom;
        }

        return this.Element.Measure(new Size(double.PositiveInfinity, height));
    }

    public bool HasContent()
    {
        if (this.LabelElement.Child is not TextFlow textFlow)
        {
            return false;
        }

        return TextFlowExtensions.HasContent(textFlow);
    }
}
