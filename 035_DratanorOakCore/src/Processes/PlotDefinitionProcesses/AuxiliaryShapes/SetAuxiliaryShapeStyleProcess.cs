/*
 * Styles one auxiliary shape by pushing key-targeted customizations onto a static plot style,
 * rather than editing the shape itself. Resolve only acts on definitions that implement
 * IStaticStylePlotDefinition. It dispatches on the runtime type of the style: arrow styles use one
 * ApplyStyle overload, rectangle styles the other, and any other style leaves the input unchanged.
 * Both overloads chain Pipe calls, so each With step receives the style returned by the previous
 * one. Each affected property gets a new StaticCustomization bound to a target built from the
 * shape key.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed class SetAuxiliaryShapeStyleProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    /// <summary>
    /// Both customization targets in Resolve are built from this key.
    /// </summary>
    private readonly AuxiliaryShapeKey _key;
    private readonly IAuxiliaryShapeStyle _style;

    public SetAuxiliaryShapeStyleProcess(AuxiliaryShapeKey key, IAuxiliaryShapeStyle style)
    {
        _key = key;
        _style = style;
    }

    public IPlotDefinition Resolve(IPlotDefinition input)
    {
        // Definitions without a static style have nothing to push onto, so they are returned as
        // they are.
        if (input is not IStaticStylePlotDefinition staticPlotDefinition)
        {
            return input;
        }

        var plotStyle = staticPlotDefinition.Style;
        // The shape body and its label get separate targets; only the rectangle overload uses the
        // label target.
        var target = new SingleAuxiliaryShapeCustomizationTarget(_key);
        var labelTarget = new SingleAuxiliaryShapeLabelCustomizationTarget(_key);

        if (_style is AuxiliaryShapeArrowStyle arrowStyle)
        {
            return ApplyStyle(arrowStyle, target, plotStyle).Pipe(staticPlotDefinition.WithStyle);
        }

        if (_style is AuxiliaryShapeRectangleStyle rectangleStyle)
        {
            return ApplyStyle(rectangleStyle, target, labelTarget, plotStyle).Pipe(staticPlotDefinition.WithStyle);
        }

        // A style that is neither arrow nor rectangle changes nothing.
        return input;
    }

    /// <summary>
    /// Applies the arrow style. Only the visual-stroke properties (border colour / dash / thickness)
    /// are affected — fills, fonts, and arrowhead shapes are out of scope.
    /// </summary>
    private static StaticPlotStyle ApplyStyle(
        AuxiliaryShapeArrowStyle style,
        IStaticCustomizationTarget target,
        StaticPlotStyle plotStyle)
    {
        // Each step touches a different property list, so the order of the three Pipes does not
        // change the result.
        return plotStyle
            .Pipe(s => s.WithBorderColor(s.BorderColor.Push(StaticCustomization.Create<IColorPointer>(target, style.Color))))
            .Pipe(s => s.WithBorderThickness(s.BorderThickness.Push(new StaticCustomization<double>(target, style.Thickness))))
            .Pipe(s => s.WithLineDashStyle(s.LineDashStyle.Push(new StaticCustomization<Line>(target, style.LineStyle))));
    }

    /// <summary>
    /// Applies the rectangle style — fill + border on the shape's <paramref name="target"/>,
    /// text properties on the shape's <paramref name="labelTarget"/> so they don't leak to data
    /// series that happen to share the shape's key.
    /// </summary>
    private static StaticPlotStyle ApplyStyle(
        AuxiliaryShapeRectangleStyle style,
        IStaticCustomizationTarget target,
        IStaticCustomizationTarget labelTarget,
        StaticPlotStyle plotStyle)
    {
        // Fill, border colour, thickness and dash go to the body target. Each font setting is
        // first wrapped in its Actual value type, such as ActualFontSizeValue, and then pushed
        // against the label target.
        return plotStyle
            .Pipe(s => s.WithFillColor(s.FillColor.Push(StaticCustomization.Create<IColorPointer>(target, style.FillColor))))
            .Pipe(s => s.WithBorderColor(s.BorderColor.Push(StaticCustomization.Create<IColorPointer>(target, style.BorderColor))))
            .Pipe(s => s.WithBorderThickness(s.BorderThickness.Push(new StaticCustomization<double>(target, style.BorderThickness))))
            .Pipe(s => s.WithLineDashStyle(s.LineDashStyle.Push(new StaticCustomization<Line>(target, style.LineStyle))))
            .Pipe(s => s.WithFontColor(s.FontColor.Push(StaticCustomization.Create<IFontColorValue>(labelTarget, new ActualFontColorValue(style.FontColor)))))
            .Pipe(s => s.WithFontSize(s.FontSize.Push(StaticCustomization.Create<IFontSizeValue>(labelTarget, new ActualFontSizeValue(style.FontSize)))))
            .Pipe(s => s.WithFontStyle(s.FontStyle.Push(StaticCustomization.Create<IFontStyleValue>(labelTarget, new ActualFontStyleValue(style.FontStyle)))))
            .Pipe(s => s.WithFontWeight(s.FontWeight.Push(StaticCustomization.Create<IFontWeightValue>(labelTarget, new ActualFontWeightValue(style.FontWeight)))))
            .Pipe(s => s.WithFontUnderline(s.FontUnderline.Push(new StaticCustomization<IFontUnderlineValue>(labelTarget, new ActualFontUnderlineValue(style.FontUnderline)))));
    }
}
