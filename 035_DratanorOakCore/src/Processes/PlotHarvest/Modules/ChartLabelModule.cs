using System.Collections.Immutable;
using System.Globalization;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Color = Grunt.Chromatics.Color;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules;

/// <summary>
/// Builds chart labels by rendering the single direct child of a label node. If the node has no exclusive child, or
/// rendering yields nothing, there is no label (null).
/// </summary>
public static class ChartLabelModule
{
    /// <summary>
    /// A plain label: the rendered content without margin, at the label node's z-order, placed where the label
    /// annotation says, or outside when it carries no placement of its own.
    /// </summary>
    public static ChartLabel? CreateChartLabel(this ISyntaxNodePath labelPath, SyntaxTreeRenderer renderer, ISyntaxPropertyResolver properties)
    {
        var content = CreateContent(labelPath, renderer, properties);
        if (content is null)
            return null;

        var zOrder = properties.ResolveValue<int, ZOrderProperty>(labelPath);
        var element = ChartLabelElement.Create(labelPath)
            .WithZOrder(zOrder)
            .WithChild(content.WithMargin(new Thickness(0.0)));

        return ChartLabel.Create(element, GetLabelPlacement(labelPath));
    }

    /// <summary>
    /// The label of the given type directly under a data point or series node; null when it has none.
    /// </summary>
    public static ChartLabel? HarvestSeriesLabel(this ISyntaxNodePath path, SyntaxTreeRenderer renderer, ISyntaxPropertyResolver properties, SeriesLabelType type = SeriesLabelType.Default)
    {
        var labelPath = path.GetDirectDescendents<SeriesLabelAnnotation>().FirstOrDefault(x => x.Annotation.Type == type);

        return labelPath?.CreateChartLabel(renderer, properties);
    }

    /// <summary>
    /// The default series label of a data point node.
    /// </summary>
    public static ChartLabel? CreateSeriesLabel(ISyntaxNodePath seriesPath, SyntaxTreeRenderer renderer, ISyntaxPropertyResolver properties)
        => seriesPath.HarvestSeriesLabel(renderer, properties);

    /// <summary>
    /// The positive or negative total label directly under a category node; null when it has none.
    /// </summary>
    public static ChartLabel? HarvestTotalLabel(ISyntaxNodePath path, TotalLabelType type, SyntaxTreeRenderer renderer, ISyntaxPropertyResolver properties)
    {
        var labelPath = path.GetDirectDescendents<TotalLabelSyntaxAnnotation>().FirstOrDefault(x => x.Annotation.Type == type);

        return labelPath?.CreateChartLabel(renderer, properties);
    }

    /// <summary>
    /// A growth-rate label: the rate, or "n/a" when it cannot be computed, drawn in an ellipse. The result stays with
    /// the label element.
    /// </summary>
    public static ChartLabel? CreateCagrLabel(ISyntaxNodePath labelPath, ICagrCalculationResult result, SyntaxTreeRenderer renderer, ISyntaxPropertyResolver properties)
    {
        var label = CreateShapedLabel(labelPath, WithData(labelPath, CreateCagrText(result), properties), renderer, EllipseShape.Create());

        return label?.WithElement(label.Element.WithCalculation(result));
    }

    /// <summary>
    /// An auxiliary label whose content comes from the label node's own data, drawn in a rounded rectangle.
    /// </summary>
    public static ChartLabel? CreateRoundedAuxiliaryLabel(ISyntaxNodePath labelPath, SyntaxTreeRenderer renderer, ISyntaxPropertyResolver properties)
        => CreateShapedLabel(labelPath, properties, renderer, RoundedRectangleShape.Create());

    /// <summary>
    /// A value line's label: the given content, drawn in a rounded rectangle.
    /// </summary>
    public static ChartLabel? CreateValueLineLabel(ISyntaxNodePath labelPath, Text content, SyntaxTreeRenderer renderer, ISyntaxPropertyResolver properties)
        => CreateShapedLabel(labelPath, WithData(labelPath, content, properties), renderer, RoundedRectangleShape.Create());

    /// <summary>
    /// The text followed by a space and the growth rate, in the text's own style, within its last paragraph.
    /// </summary>
    public static Text AppendCagr(Text text, ICagrCalculationResult result)
    {
        var style = text.TextStyleForContent();
        var cagr = CreateCagrText(result).TransformStyle(_ => style);

        if (text.Blocks.LastOrDefault() is not Paragraph last)
            return text.Merge(cagr);

        var inlines = last.Inlines
            .Add(new TextRun(" ", style))
            .AddRange(cagr.Blocks.OfType<Paragraph>().SelectMany(x => x.Inlines));

        return Text.FromBlocks(text.Blocks.SetItem(text.Blocks.Length - 1, Paragraph.FromInlines(inlines)));
    }

    private static Element? CreateContent(ISyntaxNodePath labelPath, SyntaxTreeRenderer renderer, ISyntaxPropertyResolver properties)
    {
        // A label node with zero or several children renders nothing.
        var contentPath = labelPath.GetDirectDescendents().ExclusiveOrDefault();

        return contentPath is null ? null : renderer.RenderNode(contentPath, properties);
    }

    private static ILabelPlacement GetLabelPlacement(ISyntaxNodePath labelPath)
        => labelPath.Current.Annotation is IStandardLabelAnnotation annotation
            ? annotation.LabelPlacement
            : LabelPlacementOutside.Instance;

    /// <summary>
    /// Fill, border, margin and z-order of the shape come from the label node.
    /// </summary>
    private static ChartLabel? CreateShapedLabel(ISyntaxNodePath labelPath, ISyntaxPropertyResolver properties, SyntaxTreeRenderer renderer, Shape shape)
    {
        var content = CreateContent(labelPath, renderer, properties);
        if (content is null)
            return null;

        var zOrder = properties.ResolveValue<int, ZOrderProperty>(labelPath);
        var fill = properties.ResolveValue<Color, FillProperty>(labelPath);
        var borderThickness = properties.ResolveValue<double, BorderThicknessProperty>(labelPath);
        var borderColor = properties.ResolveValue<Color, BorderColorProperty>(labelPath);
        var margin = properties.ResolveValue<Thickness, MarginProperty>(labelPath);

        var shaped = shape
            .WithBackgroundBrush(new SolidColorBrush(fill))
            .WithBorder(borderThickness, borderColor)
            .WithZOrder(zOrder)
            .WithChild(content.WithMargin(margin).WithZOrder(zOrder));

        var element = ChartLabelElement.Create(labelPath)
            .WithZOrder(zOrder)
            .WithChild(shaped);

        return ChartLabel.Create(element, GetLabelPlacement(labelPath));
    }

    /// <summary>
    /// The label node's data set to the given content, for its text to render.
    /// </summary>
    private static ISyntaxPropertyResolver WithData(ISyntaxNodePath labelPath, Text content, ISyntaxPropertyResolver properties)
        => properties.SetProperty<DataProperty, Text>(content, new ExactNodeSelector(labelPath.Current));

    private static Text CreateCagrText(ICagrCalculationResult result) => result switch
    {
        CagrCalculationResult x => CreatePercentText(x.Value),
        CagrDateCalculationResult x => CreatePercentText(x.Value),
        _ => LabelCalculationModule.NOT_AVAILABLE
    };

    private static Text CreatePercentText(double value)
        => Text.FromInline(new NumberRun(new Number(value, CompositeNumberFormat.CreateSignedPercent(CultureInfo.CurrentCulture)), TextStyle.Empty));
}
