/*
 * Static helpers that link a syntax node path to text styling and to rendered bounds. One group
 * resolves text style properties from a syntax package result for the node's first TextFlow
 * annotation descendant. It returns a LabelEditTextStyle together with the text, with inline
 * styling stripped wherever a resolved value came from static formatting or a modifier. Another
 * group searches a RenderResult tree, either by walking elements to the one whose node path
 * matches, or by following first children down to arrange data and looking up label, counter or
 * callout map elements by node path. ApplyDataTextStyle adds data-value sources to a text style
 * according to a set mode.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Elements.Text;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Labeling;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public static class NodePathStyleModule
{
    /// <summary>
    /// Each flag that is set pushes a data-driven source for the target onto the matching style
    /// property, and unset flags leave that property as it was. Each With call must return the same
    /// concrete type, or the cast back to TStyle throws.
    /// </summary>
    public static TStyle ApplyDataTextStyle<TStyle>(this TStyle style, IStaticCustomizationTarget target, TextStyleSetMode textStyleSetMode) where TStyle : ITextStaticStyle
    {
        if (textStyleSetMode.ForegroundColor) {
            style = (TStyle)style.WithFontColor(style.FontColor.Push(target, new FontColorFromDataValue(true)));
        }

        if (textStyleSetMode.FontSize) {
            style = (TStyle)style.WithFontSize(style.FontSize.Push(target, new FontSizeFromDataValue()));
        }

        if (textStyleSetMode.FontWeight) {
            style = (TStyle)style.WithFontWeight(style.FontWeight.Push(target, new FontWeightFromDataValue()));
        }

        if (textStyleSetMode.FontStyle) {
            style = (TStyle)style.WithFontStyle(style.FontStyle.Push(target, new FontStyleFromDataValue()));
        }

        if (textStyleSetMode.FontUnderline) {
            style = (TStyle)style.WithFontUnderline(style.FontUnderline.Push(target, new FontUnderlineFromDataValue()));
        }

        return style;
    }
    
    /// <summary>
    /// Resolves the horizontal alignment from every property origin and converts it to a text
    /// alignment.
    /// </summary>
    public static TextAlignment? ExtractHorizontalAlignment(ISyntaxPackageResult package, ISyntaxNodePath nodePath)
    {
        return package.ResolveContainer<HorizontalAlignment, HorizontalAlignmentProperty>(nodePath,
            PropertyOrigin.Everything).Value.ToTextAlignment();
    }

    /// <summary>
    /// When no TextFlow annotation lies under the node, the input text comes back unchanged with
    /// LabelEditTextStyle.Empty.
    /// </summary>
    public static (Text, LabelEditTextStyle) ExtractTextStyle(ISyntaxPackageResult package, ISyntaxNodePath nodePath, Text input, bool withTextAlignment = false)
    {
        // Only the first TextFlow descendant is used, and every property below is resolved on it
        // rather than on nodePath.
        var textFlowPath = nodePath.GetDescendents<TextFlowSyntaxAnnotation>().FirstOrDefault();
        if (textFlowPath == null) {
            return (input, LabelEditTextStyle.Empty);
        }

        // The text is threaded through the calls in order, each taking the previous call's output,
        // so clearings from all six properties accumulate in output.
        var (fontFamily, newInput1) = ExtractStyleProperty<ImmutableFontFamily,
            FontFamilyProperty>(package, textFlowPath, input, x => x.WithFontFamily(default(ImmutableFontFamily)));

        var (fontSize, newInput2) = ExtractStyleProperty<double, FontSizeProperty>(package, textFlowPath, newInput1,
            x => x.WithFontSize(default(double?)));

        var (fontWeight, newInput3) = ExtractStyleProperty<FontWeight, FontWeightProperty>(package, textFlowPath, newInput2,
            x => x.WithIsBold(default(bool?)));

        var (fontStyle, newInput4) = ExtractStyleProperty<FontStyle, FontStyleProperty>(package, textFlowPath, newInput3,
            x => x.WithIsItalic(default(bool?)));

        var (foreground, newInput5) = ExtractStyleProperty<Color, ForegroundProperty>(package, textFlowPath, newInput4,
            x => x.WithForegroundColor(default(FontColor?)));

        var (underlined, output) = ExtractStyleProperty<bool, FontUnderlineProperty>(package, textFlowPath, newInput5,
            x => x.WithUnderline(default(bool?)));

        // Foreground is resolved a second time as a property value so its pointer can be
        // inspected. A high-contrast pointer gives FontColor.HighContrast instead of the concrete
        // resolved color.
        var foregroundValue = package.ResolveProperty<Color, ForegroundProperty>(textFlowPath, PropertyOrigin.Everything);
        var useHighContrast = foregroundValue is ColorPropertyValue { Pointer: HighContrastColorPointer };
        FontColor? fontColor = useHighContrast
            ? FontColor.HighContrast()
            : FontColor.FromColor(foreground);

        // Alignment is resolved only when the caller asks for it, and is otherwise left null.
        var horizontalAlignment = withTextAlignment ? ExtractHorizontalAlignment(package, textFlowPath) : null;

        // The background is computed from the original node path, not from the text flow path.
        var backgroundColor = HighContrastValueResolver.CalculateBackgroundColor(nodePath, package);

        var paragraphSpacing = package.ResolveContainer<double, ParagraphSpacingProperty>(textFlowPath,
            PropertyOrigin.Everything).Value;

        // Weight and style are reduced to booleans by equality, so any weight other than
        // FontWeights.Bold, such as a semi-bold weight, becomes false.
        var style = new LabelEditTextStyle(
            backgroundColor,
            fontColor,
            fontFamily,
            fontSize,
            fontWeight == FontWeights.Bold,
            fontStyle == FontStyles.Italic,
            underlined,
            horizontalAlignment,
            null,
            paragraphSpacing);
        
        return (output, style);
    }

    /// <summary>
    /// The content comes from the node's own data property before its style is extracted.
    /// </summary>
    public static (Text, LabelEditTextStyle) ExtractTextContent(ISyntaxPackageResult package, ISyntaxNodePath nodePath, bool withTextAlignment = false)
    {
        var content = package.ResolveValue<Text, DataProperty>(nodePath);
        return ExtractTextStyle(package, nodePath, content, withTextAlignment);
    }

    /// <summary>
    /// This overload passes no alignment flag, so horizontal alignment is always null here.
    /// </summary>
    public static (Text, LabelEditTextStyle) ExtractTextContent(IModifiablePageObjectResult result, ISyntaxNodePath nodePath)
    {
        return ExtractTextContent(result.Package, nodePath);
    }
    
    /// <summary>
    /// The search starts with no width constraint, and the result is shifted by the negative render
    /// origin. For example, render bounds at (10, 20) and a label found at (15, 30) give (5, 10).
    /// </summary>
    public static LabelBoundary? FindBoundsFromLabelRenderByNodePath(ISyntaxNodePath nodePath, RenderResult result)
    {
        var boundary = FindBoundsFromLabelRenderByNodePath(nodePath, result, null);
        return boundary?.Offset(-result.RenderBounds.X, -result.RenderBounds.Y);
    }

    /// <summary>
    /// Depth-first search in which the first match wins. A matching element with exactly one
    /// TextFlow child yields that child's bounds with the current width constraint. Any other match
    /// yields a default boundary from the element's own bounds.
    /// </summary>
    private static LabelBoundary? FindBoundsFromLabelRenderByNodePath(ISyntaxNodePath nodePath, RenderResult result, double? widthConstraint)
    {
        if (result.Element is INodePathElement { } nodePathElement && nodePathElement.NodePath.NodePathIsSame(nodePath)) {
            if (result.ChildResults.Length == 1 && result.ChildResults[0].Element is TextFlow) {
                return new LabelBoundary(result.ChildResults[0].RenderBounds, widthConstraint);
            }

            return LabelBoundary.Default(result.RenderBounds);
        }

        foreach (var childResult in result.ChildResults) {
            var childWidthConstraint = widthConstraint;

            // For a grid child, the constraint becomes the child's rendered width when its column
            // is auto-sized, and null otherwise.
            if (result.Element is GridPanel { } gridPanel && childResult.Element.LayoutTag is GridPanel.GridLayoutTag { } layoutTag) {
                // The Where picks the column definition at the tag's column index. If no
                // definition has that index, Any is false and the constraint becomes null.
                childWidthConstraint = gridPanel.ColumnDefinitions.Select((x, i) => (i, x.Size)).Where(x => x.i == layoutTag.Column).Select(x => x.Size).Any(x => x.IsAuto) ? childResult.RenderBounds.Width : null;
            }
            else {
                // Outside grids, the parent constraint shrinks by the child's horizontal margins,
                // for example 200 minus 5 and 10 gives 185. A null constraint stays null through
                // the lifted subtraction.
                childWidthConstraint = widthConstraint - childResult.Element.Margin.Left - childResult.Element.Margin.Right;   
            }
                
            var childBoundary = FindBoundsFromLabelRenderByNodePath(nodePath, childResult, childWidthConstraint);
            if (childBoundary != null) {
                return childBoundary;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when the inspector has no render result for the page object.
    /// </summary>
    public static Rectangle? FindLabelBounds(this ISyntaxNodePath nodePath, IResultInspector resultInspector,
        PageObjectKey pageObjectKey)
    {
        var renderResult = resultInspector.FindRenderResult(pageObjectKey);
        if (renderResult == null) {
            return default;
        }
        
        return nodePath.FindLabelBounds(renderResult);
    }
    
    /// <summary>
    /// Looks up the first LabelMapElement with the same node path in the arrange data found on the
    /// first-child chain, and returns null when either is missing.
    /// </summary>
    public static Rectangle? FindLabelBounds(this ISyntaxNodePath nodePath, RenderResult result)
    {
        var plotControlArrangeData = RecursivelyFindPlotControlArrangeData(result);
        if (plotControlArrangeData == null) {
            return null;
        }
    
        var labelMapElement = plotControlArrangeData.PlotData.ArrangeMap.OfType<LabelMapElement>().FirstOrDefault(x => x.NodePath.NodePathIsSame(nodePath));
        
        return labelMapElement?.Bounds;
    }
    
    /// <summary>
    /// Uses the same lookup as FindLabelBounds, but matches counter auxiliary shapes through the
    /// node path of their label.
    /// </summary>
    public static Rectangle? FindCounterLabelBounds(this ISyntaxNodePath nodePath, IResultInspector resultInspector,
        PageObjectKey pageObjectKey)
    {
        var renderResult = resultInspector.FindRenderResult(pageObjectKey);
        if (renderResult == null) {
            return default(Rectangle?);
        }

        var plotControlArrangeData = RecursivelyFindPlotControlArrangeData(renderResult);
        if (plotControlArrangeData == null) {
            return null;
        }

        var mapElement = plotControlArrangeData.PlotData.ArrangeMap.OfType<CounterAuxiliaryShapeMapElement>().FirstOrDefault(x => x.AuxiliaryShape.Label.NodePath.NodePathIsSame(nodePath));
        
        return mapElement?.Bounds;
    }

    /// <summary>
    /// Matches auxiliary shape content map elements through the node path of their content's label
    /// element.
    /// </summary>
    public static Rectangle? FindCalloutLabelBounds(this ISyntaxNodePath nodePath, IResultInspector resultInspector,
        PageObjectKey pageObjectKey)
    {
        var renderResult = resultInspector.FindRenderResult(pageObjectKey);
        if (renderResult == null) {
            return default(Rectangle?);
        }

        var plotControlArrangeData = RecursivelyFindPlotControlArrangeData(renderResult);
        if (plotControlArrangeData == null) {
            return null;
        }

        var mapElement = plotControlArrangeData.PlotData.ArrangeMap.OfType<AuxiliaryShapeContentMapElement>().FirstOrDefault(x => x.Content.LabelElement.NodePath.NodePathIsSame(nodePath));
        
        return mapElement?.Bounds;
    }
    
    /// <summary>
    /// Returns bounds relative to the page object's render origin, or null when there is no render
    /// result or no matching element.
    /// </summary>
    public static LabelBoundary? FindLabelRenderBounds(IResultInspector resultInspector, PageObjectKey pageObjectKey, ISyntaxNodePath nodePath)
    {
        var renderResult = resultInspector.FindRenderResult(pageObjectKey);
        if (renderResult == null) {
            return null;
        }
        
        return FindBoundsFromLabelRenderByNodePath(nodePath, renderResult);
    }

    /// <summary>
    /// When the value comes from static formatting or a modifier, that property's inline style is
    /// cleared from the text so the resolved value alone describes it. Values from any other origin
    /// leave the text as it is.
    /// </summary>
    private static (TValue, Text) ExtractStyleProperty<TValue, TProperty>(ISyntaxPackageResult result, SyntaxNodePath<TextFlowSyntaxAnnotation> nodePath, Text content, Func<TextStyle, TextStyle> clearStyleTransformation) where TProperty : ISyntaxProperty<TValue>
    {
        var container = result.ResolveContainer<TValue, TProperty>(nodePath);

        if (container.Origin == PropertyOrigin.StaticFormatting || container.Origin == PropertyOrigin.Modifier) {
            content = content.TransformStyle(clearStyleTransformation);
        }

        return (container.Value, content);
    }
    
    /// <summary>
    /// Only the first child is followed at each level, so arrange data held by a later sibling is
    /// never reached. The first IArrangeData met on the chain is returned, or null at a leaf.
    /// </summary>
    private static IArrangeData? RecursivelyFindPlotControlArrangeData(RenderResult renderResult)
    {
        if (renderResult.ArrangeResult.Data is IArrangeData { } arrangeData) {
            return arrangeData;
        }

        if (renderResult.ChildResults.FirstOrDefault() is { } firstChildResult) {
            return RecursivelyFindPlotControlArrangeData(firstChildResult);
        }

        return null;
    }
}
