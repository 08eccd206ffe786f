/*
 * Registers a fixed set of table styling rules on a syntax package builder in a single pass. The
 * rules cover font size, weight and style, foreground and fill colors, right alignment, horizontal
 * borders around header, total and subtotal rows, and number formats. Each rule pairs a property
 * value with a selector built from row and column dimension types, emptiness tests, annotation
 * types and north/south cell wrappers, combined with All, Any and Not. Colors are given as theme
 * base and variation indices rather than literal colors, and every value is marked with the
 * Default origin.
 */
using System.Collections.Immutable;
using Dratanor.Data.NumberFormatting;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Processes;
using Dratanor.Data.Infrastructure;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Designs;

/// <summary>
/// Default design for financial tables
/// </summary>
public sealed class DefaultFinancialTableDesign
    : ITableObjectDesign
{
    /// <summary>
    /// The class has no fields, so one shared instance serves every caller.
    /// </summary>
    public static readonly DefaultFinancialTableDesign Instance
        = new();

    /// <inheritdoc/>
    public void ApplyDesign(
        SyntaxPackageBuilder builder,
        PipelineData data)
    {
        // Matches text inside any node carrying a cell annotation; it is used here for the base
        // 10-point size.
        var allText
            = new TextWithinSelector(
                new AnnotationTypeSelector<CellSyntaxAnnotation>());

        builder.SetProperty<FontSizeProperty, double>(
            10d, allText);

        // Any matches a row of any one of the four listed types, so category, header, subtotal and
        // total rows all get bold text.
        builder.SetProperty<FontWeightProperty, FontWeight>(
            FontWeights.Bold,
            AnySelector.Create(
                [
                    new RowTypeSelector(DimensionType.Category),
                    new RowTypeSelector(DimensionType.Header),
                    new RowTypeSelector(DimensionType.SubTotal),
                    new RowTypeSelector(DimensionType.Total)
                ]));

        builder.SetProperty<FontStyleProperty, FontStyle>(
            FontStyles.Italic,
            new RowTypeSelector(DimensionType.KPI));

        // Category row text uses the Background2 theme base, while the category fill set below
        // uses Accent1.
        builder.SetProperty<ForegroundProperty, Color>(
            new ColorPropertyValue(
                new PageColorPointer(
                    ThemeBaseIndex.Background2,
                    ThemeVariationIndex.BaseColor),
                PropertyOrigin.Default),
            new RowTypeSelector(DimensionType.Category));

        // All requires both conditions, so this fill applies only where the column type is Current
        // and the row dimension is not empty.
        builder.SetProperty<FillProperty, Color>(
            new ColorPropertyValue(
                new PageColorPointer(
                    ThemeBaseIndex.Background1,
                    ThemeVariationIndex.Variation1),
                PropertyOrigin.Default),
            AllSelector.Create(
                new NotSelector(
                    new EmptyDimensionSelector(DimensionDirection.Row)),
                new ColumnTypeSelector(DimensionType.Current)));

        // The accent fill is for category rows and is limited to cells that are not empty under
        // the unconstrained emptiness test.
        builder.SetProperty<FillProperty, Color>(
            new ColorPropertyValue(
                new PageColorPointer(
                    ThemeBaseIndex.Accent1,
                    ThemeVariationIndex.BaseColor),
                PropertyOrigin.Default),
            AllSelector.Create(
                new NotSelector(
                    new EmptySelector(DataPointerConstraint.NoConstraint)),
                new RowTypeSelector(DimensionType.Category)));

        // Matches Deviation-column text outside category and header rows. The three rules below
        // give it 8-point, Text2-colored, normal-weight text, which differs from the 10-point size
        // and bold weight set earlier for all text and for subtotal and total rows.
        var deviationSelector
            = new TextWithinSelector(
                AllSelector.Create(
                    new ColumnTypeSelector(DimensionType.Deviation),
                    new NotSelector(
                        new RowTypeSelector(DimensionType.Category)),
                    new NotSelector(
                        new RowTypeSelector(DimensionType.Header))));

        var textHint
            = new ColorPropertyValue(
                new PageColorPointer(
                    ThemeBaseIndex.Text2,
                    ThemeVariationIndex.BaseColor),
                PropertyOrigin.Default);

        builder.SetProperty<FontSizeProperty, double>(
            8d, deviationSelector);

        builder.SetProperty<ForegroundProperty, Color>(
            textHint, deviationSelector);

        builder.SetProperty<FontWeightProperty, FontWeight>(
            FontWeights.Normal, deviationSelector);

        // Right alignment covers every cell except those in category rows or header columns.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(
            HorizontalAlignment.Right,
            AllSelector.Create(
                new NotSelector(
                    new RowTypeSelector(DimensionType.Category)),
                new NotSelector(
                    new ColumnTypeSelector(DimensionType.Header))));

        // One Accent1 color value is shared by all three horizontal border rules.
        var borderColorValue
            = new ColorPropertyValue(
                new PageColorPointer(
                    ThemeBaseIndex.Accent1,
                    ThemeVariationIndex.BaseColor),
                PropertyOrigin.Default);

        // Matches header and total rows whose column dimension is not empty; the north and south
        // wrappers below are built from it.
        var borderSelector1
            = AllSelector.Create(
                new NotSelector(
                    new EmptyDimensionSelector(DimensionDirection.Column)),
                AnySelector.Create(
                    [
                        new RowTypeSelector(DimensionType.Header),
                        new RowTypeSelector(DimensionType.Total)
                    ]));

        var northSelector1
            = new NorthCellSelector(borderSelector1);

        var southSelector1
            = new SouthCellSelector(borderSelector1);

        // Horizontal border annotations where the north wrapper of header or total rows matches
        // but the south wrapper does not; these get the heaviest line, thickness 1, with z-order
        // 1.
        var superBordered
            = new AllSelector(
                new AnnotationTypeSelector<
                    HorizontalBorderSyntaxAnnotation>(),
                new AllSelector(
                    northSelector1,
                    new NotSelector(southSelector1)));

        builder.SetProperty<ZOrderProperty, int>(
            1, superBordered);

        builder.SetProperty<BorderVisibilityProperty, bool>(
            true, superBordered);

        builder.SetProperty<BorderColorProperty, Color>(
            borderColorValue, superBordered);

        builder.SetProperty<BorderThicknessProperty, double>(
            1d, superBordered);

        // Uses the same column test as borderSelector1 but matches total rows only, and feeds the
        // thinner 0.45 line.
        var borderSelector2
            = AllSelector.Create(
                new NotSelector(
                    new EmptyDimensionSelector(DimensionDirection.Column)),
                new RowTypeSelector(DimensionType.Total));

        var northSelector2
            = new NorthCellSelector(borderSelector2);

        var southSelector2
            = new SouthCellSelector(borderSelector2);

        // Mirrors superBordered: the south wrapper of total rows must match and the north wrapper
        // must not.
        var borderedSelector1
            = new AllSelector(
                new AnnotationTypeSelector<
                    HorizontalBorderSyntaxAnnotation>(),
                AllSelector.Create(
                    new NotSelector(northSelector2),
                    southSelector2));

        builder.SetProperty<ZOrderProperty, int>(
            1, borderedSelector1);

        builder.SetProperty<BorderVisibilityProperty, bool>(
            true, borderedSelector1);

        builder.SetProperty<BorderColorProperty, Color>(
            borderColorValue, borderedSelector1);

        builder.SetProperty<BorderThicknessProperty, double>(
            0.45, borderedSelector1);

        // Matches subtotal rows with a non-empty column dimension, for the third 0.45 border rule.
        var borderSelector3
            = AllSelector.Create(
                 new NotSelector(
                    new EmptyDimensionSelector(
                        DimensionDirection.Column)),
                 new RowTypeSelector(
                        DimensionType.SubTotal));

        var northSelector3
            = new NorthCellSelector(borderSelector3);

        var southSelector3
            = new SouthCellSelector(borderSelector3);

        // Both branches require southSelector3, so the Any matches wherever southSelector3
        // matches, whatever northSelector3 gives; the result is then restricted to horizontal
        // border annotations.
        var borderedSelector2
            = new AllSelector(
                new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(),
                AnySelector.Create(
                    [
                        AllSelector.Create(
                            new NotSelector(northSelector3),
                            southSelector3),
                        AllSelector.Create(
                            northSelector3,
                            southSelector3)
                    ]));

        builder.SetProperty<ZOrderProperty, int>(
            1, borderedSelector2);

        builder.SetProperty<BorderVisibilityProperty, bool>(
            true, borderedSelector2);

        builder.SetProperty<BorderColorProperty, Color>(
            borderColorValue, borderedSelector2);

        builder.SetProperty<BorderThicknessProperty, double>(
            0.45, borderedSelector2);

        // Base format with one decimal place, leaving separator, decimal symbol, magnitude,
        // prefix, postfix, negative display and zero display null.
        var defaultNumberFormat
            = new BlendedNumberFormatValue(
                PropertyOrigin.Default,
                thousandSeparator: null,
                decimalSymbol: null,
                decimalCount: 1,
                magnitude: null,
                prefix: null,
                postfix: null,
                negativeDisplay: null,
                zeroDisplay: null);

        // Applies to any single number run, independent of row type.
        builder.SetProperty<NumberFormatProperty, INumberFormat>(
            defaultNumberFormat,
            new SingleRunSelector<NumberRun>());

        // Magnitude 2 with a "%" suffix is meant for ratios, for example 0.125 shown as 12.5%.
        var kpiNumberFormat
            = new BlendedNumberFormatValue(
                PropertyOrigin.Default,
                thousandSeparator: null,
                decimalSymbol: null,
                decimalCount: 1,
                magnitude: 2,
                prefix: null,
                postfix: "%",
                negativeDisplay: null,
                zeroDisplay: null);

        // KPI rows get the percent format; the same rows are also italic from the FontStyle rule
        // above.
        builder.SetProperty<NumberFormatProperty, INumberFormat>(
            kpiNumberFormat,
            new RowTypeSelector(DimensionType.KPI));
    }
}
