/*
 * Builds one fixed look for financial tables by registering property rules on a
 * SyntaxPackageBuilder, each rule pairing a value with a selector that picks the cells, text or
 * border annotations it applies to. It sets font size, weight and style by row type, then
 * theme-based fills and foreground colours, then a smaller, normal-weight style for the text of
 * deviation columns and right alignment for the body. It then sets horizontal borders around
 * header, total and subtotal rows, and finally number formats. Each call only adds to the builder
 * and reads nothing back from it.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using FontStyle = Dratanor.Library.Serializable.Typography.FontStyle;

namespace Dratanor.Oak.Core.Designs;

/// <summary>
/// Stateless table design exposed as a single shared instance through the ITableObjectDesign
/// contract.
/// </summary>
public sealed class FinancialTableDesignVariation2 : ITableObjectDesign
{
    /// <summary>
    /// Shared singleton; because the class holds no fields, every caller can reuse it.
    /// </summary>
    public static readonly FinancialTableDesignVariation2 Instance = new FinancialTableDesignVariation2();

    /// <summary>
    /// Private, so Instance is the only object of this type.
    /// </summary>
    private FinancialTableDesignVariation2()
    {
    }
    
    /// <summary>
    /// Only calls SetProperty on builder; the data argument is not read here.
    /// </summary>
    public void ApplyDesign(SyntaxPackageBuilder builder, PipelineData data)
    {
        // Meta Data Structuring
        builder.SetProperty<FontSizeProperty, double>(10, new TextWithinSelector(new AnnotationTypeSelector<CellSyntaxAnnotation>()));
        // Bold applies to a row when it matches any one of the four row types: category, header,
        // subtotal or total.
        builder.SetProperty<FontWeightProperty, FontWeight>(FontWeights.Bold, new AnySelector([
            new RowTypeSelector(DimensionType.Category),
            new RowTypeSelector(DimensionType.Header),
            new RowTypeSelector(DimensionType.SubTotal),
            new RowTypeSelector(DimensionType.Total)
        ]));
        // KPI rows get italic text. Their number format is set separately at the end of the
        // method.
        builder.SetProperty<FontStyleProperty, FontStyle>(FontStyles.Italic, 
            new RowTypeSelector(DimensionType.KPI));
        
        // Header / Category Colouring
        builder.SetProperty<ForegroundProperty, global::Grunt.Chromatics.Color>(new ColorPropertyValue(
                new PageColorPointer(ThemeBaseIndex.Background2, ThemeVariationIndex.BaseColor), PropertyOrigin.Default), 
                new RowTypeSelector(DimensionType.Category));
        // Fills cells in Current-type columns, but only in rows that the row-emptiness selector
        // does not report as empty.
        builder.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(new ColorPropertyValue(
            new PageColorPointer(ThemeBaseIndex.Background1, ThemeVariationIndex.Variation1), PropertyOrigin.Default), 
            new AllSelector([new NotSelector(new EmptyDimensionSelector(DimensionDirection.Row)), 
                    new ColumnTypeSelector(DimensionType.Current)]
            ));
        // Fills non-empty cells in category rows with the same Accent3 colour used for the
        // borders. This rule is registered after the Current-column fill, and a category cell in a
        // Current column matches both.
        builder.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(new ColorPropertyValue(
                new PageColorPointer(ThemeBaseIndex.Accent3, ThemeVariationIndex.BaseColor), PropertyOrigin.Default), 
            new AllSelector([new NotSelector(new EmptySelector(DataPointerConstraint.NoConstraint)), new RowTypeSelector(DimensionType.Category)]
            ));
        
        // Body
        var absBodySelector = new TextWithinSelector(
            new AllSelector([
                new ColumnTypeSelector(DimensionType.Deviation),
                new NotSelector(new RowTypeSelector(DimensionType.Category)),
                new NotSelector(new RowTypeSelector(DimensionType.Header))
            ]));
        // The selector targets text in Deviation columns, leaving out category and header rows.
        // That text gets a size of 8 instead of the general 10, plus a muted Text2 colour.
        builder.SetProperty<FontSizeProperty, double>(8, absBodySelector);
        builder.SetProperty<ForegroundProperty, global::Grunt.Chromatics.Color>(new ColorPropertyValue(
            new PageColorPointer(ThemeBaseIndex.Text2, ThemeVariationIndex.BaseColor), PropertyOrigin.Default), 
            absBodySelector);
        // Subtotal and total rows also match the earlier bold rule, so deviation text in those
        // rows gets both bold and normal weight.
        builder.SetProperty<FontWeightProperty, FontWeight>(FontWeights.Normal, absBodySelector);
        
        // Right alignment goes to every cell that is in neither a category row nor a header
        // column.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Right, 
            new AllSelector([
                new NotSelector(new RowTypeSelector(DimensionType.Category)), 
                new NotSelector(new ColumnTypeSelector(DimensionType.Header))
            ]));
        
        // Borders
        var blackBorderColor = new ColorPropertyValue(
            new PageColorPointer(ThemeBaseIndex.Accent3, ThemeVariationIndex.BaseColor), PropertyOrigin.Default);
        // Matches cells of header or total rows, but only in columns the column-emptiness selector
        // does not report as empty.
        var northSouthBorderIncludedSelector = new AllSelector([
            new NotSelector(new EmptyDimensionSelector(DimensionDirection.Column)),
            new AnySelector([
                new RowTypeSelector(DimensionType.Header),
                new RowTypeSelector(DimensionType.Total)
            ])
        ]);
        
        // Picks a horizontal border whose north cell matches the header/total test and whose south
        // cell does not, which is the lower edge of a header or total block.
        var secondHeaderTopBorderSelector = new AllSelector([
            new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(),
            new AllSelector([new NorthCellSelector(northSouthBorderIncludedSelector), 
                new NotSelector(new SouthCellSelector(northSouthBorderIncludedSelector))])
        ]);
        // The four calls that follow style this border together: z-order, visibility, colour and a
        // thickness of 1.0.
        builder.SetProperty<ZOrderProperty, int>(1, secondHeaderTopBorderSelector);
        builder.SetProperty<BorderVisibilityProperty, bool>(true, secondHeaderTopBorderSelector);
        builder.SetProperty<BorderColorProperty, global::Grunt.Chromatics.Color>(blackBorderColor, secondHeaderTopBorderSelector);
        builder.SetProperty<BorderThicknessProperty, double>(1.0, secondHeaderTopBorderSelector);
        
        // Total Borders
        var totalRowSelector = new AllSelector([
            new NotSelector(new EmptyDimensionSelector(DimensionDirection.Column)),
            new RowTypeSelector(DimensionType.Total)
        ]);
        // Picks a horizontal border whose south cell is in a total row and whose north cell is
        // not, which is the top edge of a run of total rows. It is drawn 0.45 thick.
        var totalNSBorderSelector = new AllSelector([
            new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(),
            new AllSelector([new NotSelector(new NorthCellSelector(totalRowSelector)), 
                new SouthCellSelector(totalRowSelector)])
        ]);
        builder.SetProperty<ZOrderProperty, int>(1, totalNSBorderSelector);
        builder.SetProperty<BorderVisibilityProperty, bool>(true, totalNSBorderSelector);
        builder.SetProperty<BorderColorProperty, global::Grunt.Chromatics.Color>(blackBorderColor, totalNSBorderSelector);
        builder.SetProperty<BorderThicknessProperty, double>(0.45, totalNSBorderSelector);
        
        // Same column-emptiness guard as the total test, applied to subtotal rows.
        var subTotalRowSelector = new AllSelector([
            new NotSelector(new EmptyDimensionSelector(DimensionDirection.Column)),
            new RowTypeSelector(DimensionType.SubTotal)
        ]);
        // Together the two branches cover every horizontal border whose south cell is a subtotal
        // cell, whatever the north cell is. So a consecutive pair of subtotal rows also gets a
        // line between them.
        var subTotalNSBorderSelector = new AllSelector([
            new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(),
                new AnySelector([
                    new AllSelector([
                        new NotSelector(new NorthCellSelector(subTotalRowSelector)), 
                        new SouthCellSelector(subTotalRowSelector)
                    ]),
                    new AllSelector ([
                        new NorthCellSelector(subTotalRowSelector), 
                        new SouthCellSelector(subTotalRowSelector)
                    ])
                ])
        ]);
        // These borders use the same z-order, colour and thickness as the total top border.
        builder.SetProperty<ZOrderProperty, int>(1, subTotalNSBorderSelector);
        builder.SetProperty<BorderVisibilityProperty, bool>(true, subTotalNSBorderSelector);
        builder.SetProperty<BorderColorProperty, global::Grunt.Chromatics.Color>(blackBorderColor, subTotalNSBorderSelector);
        builder.SetProperty<BorderThicknessProperty, double>(0.45, subTotalNSBorderSelector);
        
        // Applies the blended number format to each single NumberRun, with thousandSeparator set
        // to 1.
        builder.SetProperty<NumberFormatProperty, INumberFormat>(new BlendedNumberFormatValue(PropertyOrigin.Default, thousandSeparator: 1), new SingleRunSelector<NumberRun>());
        
        // A second number format, limited to KPI rows, is registered after the general one.
        builder.SetProperty<NumberFormatProperty, INumberFormat>(new BlendedNumberFormatValue(PropertyOrigin.Default, 
                thousandSeparator: 1, decimalSymbol: 2, decimalCount: "%"), new RowTypeSelector(DimensionType.KPI));
    }
}
