/*
 * Builds one fixed table look by calling SetProperty on the given builder once per rule, pairing
 * each property value with a selector made from row types, column types, empty-dimension tests and
 * cell positions. ApplyDesign keeps no state and never reads its data argument, so each call
 * registers the same rules. Rules cover fonts, text colors and fills first, then deviation-column
 * text and alignment, then three groups of horizontal borders, then number formats. Some selectors
 * overlap, such as size 10 for all cell text and size 8 for deviation text, so this class sets
 * both values and leaves it to the builder to decide which one wins.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Designs;

public sealed class FinancialTableDesignVariation1 : ITableObjectDesign
{
    /// <summary>
    /// The constructor is private, so callers outside the class must use Instance.
    /// </summary>
    private FinancialTableDesignVariation1()
    {
    }

    /// <summary>
    /// The class holds no fields, so this one shared instance can serve every table.
    /// </summary>
    public static readonly FinancialTableDesignVariation1 Instance = new();

    public void ApplyDesign(SyntaxPackageBuilder builder, PipelineData data)
    {
        builder.SetProperty<FontSizeProperty, double>(10, new TextWithinSelector(new AnnotationTypeSelector<CellSyntaxAnnotation>()));
        // AnySelector matches a node whose row has any of the four listed types, so category,
        // header, subtotal and total rows all get bold text.
        builder.SetProperty<FontWeightProperty, FontWeight>(FontWeights.Bold, AnySelector.Create([new RowTypeSelector(DimensionType.Category), new RowTypeSelector(DimensionType.Header), new RowTypeSelector(DimensionType.SubTotal), new RowTypeSelector(DimensionType.Total)]));
        builder.SetProperty<FontStyleProperty, FontStyle>(FontStyles.Italic, new RowTypeSelector(DimensionType.KPI));
        builder.SetProperty<ForegroundProperty, global::Grunt.Chromatics.Color>(new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Background2, ThemeVariationIndex.BaseColor), PropertyOrigin.Default), new RowTypeSelector(DimensionType.Category));
        // Both conditions must hold: the node sits in a Current column, and its row dimension is
        // not empty.
        builder.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Background1, ThemeVariationIndex.Variation1), PropertyOrigin.Default), AllSelector.Create([new NotSelector(new EmptyDimensionSelector(DimensionDirection.Row)), new ColumnTypeSelector(DimensionType.Current)]));
        builder.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Accent2, ThemeVariationIndex.BaseColor), PropertyOrigin.Default), AllSelector.Create([new NotSelector(new EmptySelector(DataPointerConstraint.NoConstraint)), new RowTypeSelector(DimensionType.Category)]));
        // Total rows get the Accent2 Variation1 colour wrapped in a blended value that carries the
        // multiply blending mode id, unlike the plain Accent2 fill on category rows.
        builder.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(new ValidatedBlendedColorValue(new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Accent2, ThemeVariationIndex.Variation1), PropertyOrigin.Default), BlendingModesRepository.MultiplyBlending.Id), AllSelector.Create([new NotSelector(new EmptySelector(DataPointerConstraint.NoConstraint)), new RowTypeSelector(DimensionType.Total)]));

        // Matches text in Deviation columns except in category and header rows. The selector is
        // built once and reused for the next three rules, so size, colour and weight always cover
        // the same text.
        var notabDeviationCurrentsTheseSelector = new TextWithinSelector(AllSelector.Create([new ColumnTypeSelector(DimensionType.Deviation), new NotSelector(new RowTypeSelector(DimensionType.Category)), new NotSelector(new RowTypeSelector(DimensionType.Header))]));
        var text2ColorPropertyValue = new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Text2, ThemeVariationIndex.BaseColor), PropertyOrigin.Default);
        builder.SetProperty<FontSizeProperty, double>(8, notabDeviationCurrentsTheseSelector);
        builder.SetProperty<ForegroundProperty, global::Grunt.Chromatics.Color>(text2ColorPropertyValue, notabDeviationCurrentsTheseSelector);
        // Resets weight to normal, so deviation text in bold subtotal and total rows is not bold.
        builder.SetProperty<FontWeightProperty, FontWeight>(FontWeights.Normal, notabDeviationCurrentsTheseSelector);
        // Right alignment applies to every node outside category rows and header columns.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Right, AllSelector.Create([new NotSelector(new RowTypeSelector(DimensionType.Category)), new NotSelector(new ColumnTypeSelector(DimensionType.Header))]));

        // A single colour value shared by all three border groups, so every border line uses the
        // same Accent2 colour.
        var accent2ColorPropertyValue1 = new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Accent2, ThemeVariationIndex.BaseColor), PropertyOrigin.Default);

        // The north cell must match this selector and the south cell must not, so this picks the
        // border below a header or total row when the next row is neither. Example: a header row
        // followed by a data row gets a border of thickness 1. Between two total rows, both sides
        // match, so that border is not selected here.
        ISyntaxNodeSelector borderWithoutColumn = AllSelector.Create([new NotSelector(new EmptyDimensionSelector(DimensionDirection.Column)), AnySelector.Create([new RowTypeSelector(DimensionType.Header), new RowTypeSelector(DimensionType.Total)])]);
        var northBorderWithoutColumn = new NorthCellSelector(borderWithoutColumn);
        var southBorderWithoutColumn = new SouthCellSelector(borderWithoutColumn);
        var allHorizontalBordersHeadersAndTotals = new AllSelector(new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(), new AllSelector(northBorderWithoutColumn, new NotSelector(southBorderWithoutColumn)));

        builder.SetProperty<ZOrderProperty, int>(1, allHorizontalBordersHeadersAndTotals);
        builder.SetProperty<BorderVisibilityProperty, bool>(true, allHorizontalBordersHeadersAndTotals);
        builder.SetProperty<BorderColorProperty, global::Grunt.Chromatics.Color>(accent2ColorPropertyValue1, allHorizontalBordersHeadersAndTotals);
        builder.SetProperty<BorderThicknessProperty, double>(1, allHorizontalBordersHeadersAndTotals);

        // The north cell is not a total row and the south cell is, so this picks the border above
        // a total block. Example: a header directly above a total is skipped by the first group,
        // because its south cell matches, and is caught here at 0.45.
        ISyntaxNodeSelector borderTotal = AllSelector.Create([new NotSelector(new EmptyDimensionSelector(DimensionDirection.Column)), new RowTypeSelector(DimensionType.Total)]);
        var northBorderTotal = new NorthCellSelector(borderTotal);
        var southBorderTotal = new SouthCellSelector(borderTotal);
        var allHorizontalBordersTotal = new AllSelector(new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(), AllSelector.Create([new NotSelector(northBorderTotal), southBorderTotal]));

        builder.SetProperty<ZOrderProperty, int>(1, allHorizontalBordersTotal);
        builder.SetProperty<BorderVisibilityProperty, bool>(true, allHorizontalBordersTotal);
        builder.SetProperty<BorderColorProperty, global::Grunt.Chromatics.Color>(accent2ColorPropertyValue1, allHorizontalBordersTotal);
        builder.SetProperty<BorderThicknessProperty, double>(0.45, allHorizontalBordersTotal);

        // Both branches of the AnySelector require the south cell to be a subtotal row with a
        // non-empty column. Together they select every border above a subtotal row, whether or not
        // the row above it is also a subtotal.
        var borderSubtotal = AllSelector.Create([new NotSelector(new EmptyDimensionSelector(DimensionDirection.Column)), new RowTypeSelector(DimensionType.SubTotal)]);
        var northBorderSubtotal = new NorthCellSelector(borderSubtotal);
        var southBorderSubtotal = new SouthCellSelector(borderSubtotal);
        var allHorizontalBordersSubtotal = new AllSelector(new AnnotationTypeSelector<HorizontalBorderSyntaxAnnotation>(), AnySelector.Create([AllSelector.Create([new NotSelector(northBorderSubtotal), southBorderSubtotal]), AllSelector.Create([northBorderSubtotal, southBorderSubtotal])]));

        builder.SetProperty<ZOrderProperty, int>(1, allHorizontalBordersSubtotal);
        builder.SetProperty<BorderVisibilityProperty, bool>(true, allHorizontalBordersSubtotal);
        builder.SetProperty<BorderColorProperty, global::Grunt.Chromatics.Color>(accent2ColorPropertyValue1, allHorizontalBordersSubtotal);
        builder.SetProperty<BorderThicknessProperty, double>(0.45, allHorizontalBordersSubtotal);

        var numberFormatValue = new BlendedNumberFormatValue(PropertyOrigin.Default, thousandSeparator: 1);
        // The default number format goes to every node matched by the single NumberRun selector.
        // KPI rows get a second format value below.
        builder.SetProperty<NumberFormatProperty, INumberFormat>(numberFormatValue, new SingleRunSelector<NumberRun>());

        var percentageFormatValue = new BlendedNumberFormatValue(PropertyOrigin.Default, thousandSeparator: 1, decimalSymbol: 2, decimalCount: "%");
        builder.SetProperty<NumberFormatProperty, INumberFormat>(percentageFormatValue, new RowTypeSelector(DimensionType.KPI));
    }
}
