/*
 * Builds the default property rules that style a chart page object's syntax tree, and applies user
 * modifiers to a syntax package. Each rule pairs a property value with a selector and is
 * registered on a SyntaxPackageBuilder. ApplyPageObjectDefaults registers the whole set by calling
 * the private helpers for font, z-order, margins, colors, label alignment, auxiliary shapes,
 * scatter points and list indentation in a fixed sequence. Many values are bindings that read the
 * same property from the nearest ancestor of a given annotation type, so series settings flow down
 * to the graphics nodes beneath them. ApplyModifiers runs separately and passes a package through
 * each visible first-level syntax modifier in turn.
 */
using Dratanor.Analytics;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Dratanor.Elements.Text;
using Dratanor.Serialization;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Data.NumberFormatting;
using System.Collections.Immutable;
using System.Text.Json;
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;
using LabelPlacement = Dratanor.Oak.Core.Plotting.LabelPlacement;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Holds no fields, so no state carries from one call to the next; every rule goes into the builder
/// passed in, and ApplyModifiers works only on the package it is given and returns.
/// </summary>
public static class PageObjectProcessor {

    #region Public methods

    /// <summary>
    /// Wraps the builder overload for callers that hold only a property collection: it seeds a
    /// builder from that collection, registers the alignment rules on it and returns the builder's
    /// resulting properties.
    /// </summary>
    public static ISyntaxPropertyCollection ApplyDefaultLabelAlignmentRules (ISyntaxPropertyCollection properties) {
        var builder = SyntaxPackageBuilder.StartFrom(properties);
        ApplyDefaultLabelAlignmentRules(builder);
        return builder.Properties;
    }

    /// <summary>
    /// Registers only alignment, text direction and wrapping rules, and ApplyPageObjectDefaults
    /// also calls it as one step of the full default set. Each helper builds a selector from its
    /// placement, direction or position arguments and sets one or two alignment properties on it.
    /// </summary>
    public static void ApplyDefaultLabelAlignmentRules (SyntaxPackageBuilder builder) {
        // Series labels pointing to/away from chart
        ApplySeriesLabelAlignment(builder, HorizontalAlignment.Left, LabelPlacementSeriesOutside.Far, ChartDirection.Horizontal);
        // On horizontal charts the horizontal alignment flips with placement, so a Far label gets
        // Left and a Near label gets Right.
        ApplySeriesLabelAlignment(builder, HorizontalAlignment.Right, LabelPlacementSeriesOutside.Near, ChartDirection.Horizontal);
        // On vertical charts both placements use Center, so these two calls differ only in the
        // placement they select.
        ApplySeriesLabelAlignment(builder, HorizontalAlignment.Center, LabelPlacementSeriesOutside.Far, ChartDirection.Vertical);
        ApplySeriesLabelAlignment(builder, HorizontalAlignment.Center, LabelPlacementSeriesOutside.Near, ChartDirection.Vertical);

        // Category labels according to chart direction
        ApplyCategoryLabelAlignment(builder, HorizontalAlignment.Center, VerticalAlignment.Top, ChartDirection.Horizontal);
        ApplyCategoryLabelAlignment(builder, HorizontalAlignment.Right, VerticalAlignment.Center, ChartDirection.Vertical);

        // Vertical axis titles according to axis labels
        // Vertical axis (left/right)
        ApplyAxisTitleAlignment(builder, Position.Left, AxisTitleLabelPlacementOutside.Near, HorizontalAlignment.Right, VerticalAlignment.Bottom);
        // Left-axis titles with an outside placement keep Right as the horizontal alignment, and
        // the vertical alignment follows the placement: Near gives Bottom, Middle gives Center and
        // Far gives Top.
        ApplyAxisTitleAlignment(builder, Position.Left, AxisTitleLabelPlacementOutside.Middle, HorizontalAlignment.Right, VerticalAlignment.Center);
        ApplyAxisTitleAlignment(builder, Position.Left, AxisTitleLabelPlacementOutside.Far, HorizontalAlignment.Right, VerticalAlignment.Top);
        // For inner and outer placements, Far rows take Bottom and Near rows take Top vertically,
        // while Outer rows take Center horizontally.
        ApplyAxisTitleAlignment(builder, Position.Left, AxisTitleLabelPlacementFar.Inner, HorizontalAlignment.Left, VerticalAlignment.Bottom);
        ApplyAxisTitleAlignment(builder, Position.Left, AxisTitleLabelPlacementFar.Outer, HorizontalAlignment.Center, VerticalAlignment.Bottom);
        // The Near placements are qualified through the LabelPlacement alias declared among the
        // usings.
        ApplyAxisTitleAlignment(builder, Position.Left, LabelPlacement.AxisTitleLabelPlacementNear.Inner, HorizontalAlignment.Left, VerticalAlignment.Top);
        ApplyAxisTitleAlignment(builder, Position.Left, LabelPlacement.AxisTitleLabelPlacementNear.Outer, HorizontalAlignment.Center, VerticalAlignment.Top);
        // The right axis mirrors the left axis. The horizontal alignment swaps Left for Right,
        // Outer rows stay Center, and every vertical alignment matches the left-axis row with the
        // same placement.
        ApplyAxisTitleAlignment(builder, Position.Right, AxisTitleLabelPlacementOutside.Near, HorizontalAlignment.Left, VerticalAlignment.Bottom);
        ApplyAxisTitleAlignment(builder, Position.Right, AxisTitleLabelPlacementOutside.Middle, HorizontalAlignment.Left, VerticalAlignment.Center);
        ApplyAxisTitleAlignment(builder, Position.Right, AxisTitleLabelPlacementOutside.Far, HorizontalAlignment.Left, VerticalAlignment.Top);
        ApplyAxisTitleAlignment(builder, Position.Right, AxisTitleLabelPlacementFar.Inner, HorizontalAlignment.Right, VerticalAlignment.Bottom);
        ApplyAxisTitleAlignment(builder, Position.Right, AxisTitleLabelPlacementFar.Outer, HorizontalAlignment.Center, VerticalAlignment.Bottom);
        ApplyAxisTitleAlignment(builder, Position.Right, LabelPlacement.AxisTitleLabelPlacementNear.Inner, HorizontalAlignment.Right, VerticalAlignment.Top);
        ApplyAxisTitleAlignment(builder, Position.Right, LabelPlacement.AxisTitleLabelPlacementNear.Outer, HorizontalAlignment.Center, VerticalAlignment.Top);
        // Horizontal axis (top/bottom)
        ApplyAxisTitleAlignment(builder, Position.Bottom, AxisTitleLabelPlacementOutside.Near, HorizontalAlignment.Left, VerticalAlignment.Bottom);
        // Bottom-axis titles with an outside placement take Bottom vertically, and the horizontal
        // alignment follows the placement: Near gives Left, Middle gives Center and Far gives
        // Right.
        ApplyAxisTitleAlignment(builder, Position.Bottom, AxisTitleLabelPlacementOutside.Middle, HorizontalAlignment.Center, VerticalAlignment.Bottom);
        ApplyAxisTitleAlignment(builder, Position.Bottom, AxisTitleLabelPlacementOutside.Far, HorizontalAlignment.Right, VerticalAlignment.Bottom);
        // The inner and outer rows on the bottom axis take Left horizontally for Far and Right for
        // Near, and all Outer rows take Center vertically.
        ApplyAxisTitleAlignment(builder, Position.Bottom, AxisTitleLabelPlacementFar.Inner, HorizontalAlignment.Left, VerticalAlignment.Top);
        ApplyAxisTitleAlignment(builder, Position.Bottom, AxisTitleLabelPlacementFar.Outer, HorizontalAlignment.Left, VerticalAlignment.Center);
        ApplyAxisTitleAlignment(builder, Position.Bottom, LabelPlacement.AxisTitleLabelPlacementNear.Inner, HorizontalAlignment.Right, VerticalAlignment.Bottom);
        ApplyAxisTitleAlignment(builder, Position.Bottom, LabelPlacement.AxisTitleLabelPlacementNear.Outer, HorizontalAlignment.Right, VerticalAlignment.Center);
        // The top axis keeps every horizontal alignment of the bottom axis. Outside and Inner rows
        // swap Bottom and Top vertically, and the Outer rows are identical to the bottom axis.
        ApplyAxisTitleAlignment(builder, Position.Top, AxisTitleLabelPlacementOutside.Near, HorizontalAlignment.Left, VerticalAlignment.Top);
        ApplyAxisTitleAlignment(builder, Position.Top, AxisTitleLabelPlacementOutside.Middle, HorizontalAlignment.Center, VerticalAlignment.Top);
        ApplyAxisTitleAlignment(builder, Position.Top, AxisTitleLabelPlacementOutside.Far, HorizontalAlignment.Right, VerticalAlignment.Top);
        ApplyAxisTitleAlignment(builder, Position.Top, AxisTitleLabelPlacementFar.Inner, HorizontalAlignment.Left, VerticalAlignment.Bottom);
        ApplyAxisTitleAlignment(builder, Position.Top, AxisTitleLabelPlacementFar.Outer, HorizontalAlignment.Left, VerticalAlignment.Center);
        ApplyAxisTitleAlignment(builder, Position.Top, LabelPlacement.AxisTitleLabelPlacementNear.Inner, HorizontalAlignment.Right, VerticalAlignment.Top);
        ApplyAxisTitleAlignment(builder, Position.Top, LabelPlacement.AxisTitleLabelPlacementNear.Outer, HorizontalAlignment.Right, VerticalAlignment.Center);

        // Content direction for axis titles
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(new RotateAlignmentToTextRotationValue(), new ParagraphSelector ());

        // Wrap text in chart category labels
        builder.SetProperty<TextWrappingProperty, TextWrapping>(TextWrapping.Wrap,
            new AllSelector(
                new AnnotationTypeSelector<TextParagraphAnnotation>(),
                new DescendantsOfSelector(new AnnotationTypeSelector<CategoryLabelAnnotation>())
            )
        );
    }

    #endregion

    #region Apply modifiers

    /// <summary>
    /// Apply modifiers to a syntax package.
    /// Only the visible top level syntax modifiers are applied, in the order of the original collection.
    /// </summary>
    public static ISyntaxPackage ApplyModifiers (ModifierCollection modifiers, ISyntaxPackage package) {
        package = package.BumpStackIndex(2);
        // Only the first level of the collection is walked, so modifiers nested below it are not
        // applied here.
        foreach (var modifier in modifiers.GetFirstLevel()) {
            // A modifier whose core is hidden is skipped even when it is a syntax modifier.
            if (modifier.ModifierCore.Visible) {
                // Modifiers of other kinds are skipped without error. Each syntax modifier
                // receives the package returned by the previous one, so the collection order
                // decides how their changes stack.
                if (modifier is ISyntaxModifier syntaxModifier) {
                    package = syntaxModifier.Apply(package);
                }
            }
        }
        // With no visible syntax modifiers, the result is the package returned by BumpStackIndex,
        // which has not been changed by any modifier.
        return package;
    }

    #endregion

    #region Modifiers (Status checking)

    public static IEnumerable<IPageObjectNotification> CheckModifiers (ModifierCollection modifiers, ISyntaxPackageResult package) {
        yield break;
    }

    #endregion

    #region Default properties

    /// <summary>Containing method for all default automatic syntax properties</summary>
    public static void ApplyPageObjectDefaults (SyntaxPackageBuilder builder, int baseZOrder) {
        // Data and saved number format to base rules on
        ApplyThemeFontFamily(builder);
        // These three rules use AllSelector with no arguments, so number format, data and baseline
        // alignment start from values derived from the node's data or inherited text. The more
        // specific rules registered later, such as calculated label data, cover narrower sets of
        // nodes.
        builder.SetProperty<NumberFormatProperty, INumberFormat>(new NumberFormatPropertyValue(new FromDataNumberFormatValue()), new AllSelector ());
        // The shared InheritDataPropertyValue instance is used for every node instead of creating
        // a new value for each one.
        builder.SetProperty<DataProperty, Text>(InheritDataPropertyValue.Instance, new AllSelector ());
        builder.SetProperty<BaselineAlignmentProperty, BaselineAlignment>(new BaselineAlignmentPropertyValue(new BaselineAlignmentFromDataValue ()), new AllSelector ());

        // Main layout rules
        ApplyDefaultZOrderRules(builder, baseZOrder);
        // The helpers run in this order, each adding its own group of rules.
        // ApplyDefaultLabelAlignmentRules is the same public routine that callers can also run
        // alone.
        ApplyDefaultMarginRules(builder);
        ApplyDefaultColorRules(builder);
        ApplyDefaultLabelAlignmentRules(builder);
        ApplyDefaultAuxiliaryRules(builder);
        ApplyScatterRules(builder);

        // Composition line
        builder.SetProperty<LineThicknessProperty, double>(
            PropertyValueBinding.RelativePath<double, LineThicknessProperty>(new AncestorRelativeNodePath<IPlotSeriesAnnotation>()),
            new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation> ()
        );
        // Like the thickness rule above, the line style of series graphics is bound to the nearest
        // IPlotSeriesAnnotation ancestor, so a graphics node takes both its thickness and its line
        // from its series.
        builder.SetProperty<LineProperty, Line>(
            PropertyValueBinding.RelativePath<Line, LineProperty>(new AncestorRelativeNodePath<IPlotSeriesAnnotation>()),
            new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation> ()
        );

        // Direction indicators
        builder.SetProperty<LineThicknessProperty, double> (0.75, new AnnotationTypeSelector<OrigoLineAnnotation> ());
        // All label annotations get a line thickness of 0.5, thinner than the 0.75 used for origo
        // lines.
        builder.SetProperty<LineThicknessProperty, double> (0.5, new AnnotationTypeSelector<ILabelAnnotation> ());
        // Origo lines get a fixed mid-grey fill that does not depend on the theme.
        builder.SetProperty<FillProperty, Color> (Color.FromRgb (128, 128, 128), new AnnotationTypeSelector<OrigoLineAnnotation> ());

        // Auxiliary shapes
        builder.SetProperty<LineProperty, Line>(
            new Line (2, 3), 
            new AnnotationTypeSelector<ConnectorAuxiliaryAnnotation> ()
        );
        // Connector shapes take their fill from a high-contrast color pointer rather than a fixed
        // color.
        builder.SetProperty<FillProperty, Color>(
            new ColorPropertyValue(new HighContrastColorPointer(), PropertyOrigin.Default), 
            new AnnotationTypeSelector<ConnectorAuxiliaryAnnotation> ()
        );
        // Waterfall connectors use a separate constant color, registered with default origin like
        // the other automatic colors.
        builder.SetProperty<FillProperty, Color>(
            new ColorPropertyValue(ChartConstants.AutomaticWaterfallConnectorColor, PropertyOrigin.Default), 
            new AnnotationTypeSelector<WaterfallConnectorAnnotation> ()
        );

        // Border rule
        builder.SetProperty<BorderThicknessProperty, double>(1, new AnnotationTypeSelector<IBorderAnnotation>());

        // Auto label generation rule
        builder.SetProperty<DataProperty, Text>(
            new CalculatedLabelDataPropertyValue(SeriesNameLabelCalculation.Instance),
            new AllSelector(
                new AnnotationTypeSelector<SeriesLabelAnnotation>(),
                new ChildOfSelector(new AnnotationTypeSelector<FullSeriesAnnotation>())
            )
        );

        // Waterfall calculation data property default values
        builder.SetProperty<DataProperty, Text>(WaterfallCalculationDataPropertyValue.SumSeries, WaterfallSeriesCalculationSelector.SumSeries);
        // Each waterfall variant has a pair of data rules, one for series sums and one for the
        // total, and each value is registered with the selector of the matching calculation kind.
        builder.SetProperty<DataProperty, Text>(WaterfallCalculationDataPropertyValue.SumTotal, WaterfallSeriesCalculationSelector.SumTotal);
        builder.SetProperty<DataProperty, Text>(WaterfallFlexCalculationDataPropertyValue.SumSeries, WaterfallFlexSeriesCalculationSelector.SumSeries);
        builder.SetProperty<DataProperty, Text>(WaterfallFlexCalculationDataPropertyValue.SumTotal, WaterfallFlexSeriesCalculationSelector.SumTotal);

        // Default wrap rule for chart titles
        builder.SetProperty<TextWrappingProperty, TextWrapping>(TextWrapping.Wrap, new TextWithinSelector(new AnnotationTypeSelector<ChartTitleLabelAnnotation>()));

        // Define the non-custom default list style
        builder.SetProperty<ListDefinitionProperty, IListDefinition>(new ListDefinitionFromData (PropertyOrigin.Default),
            new AnnotationTypeSelector<TextParagraphAnnotation>());

        // List indentation is registered last, after the list definition rule above, which reads
        // the list style from data for text paragraphs.
        SetDefaultListIndentationsProperties(builder);
        }
    

    #endregion

    #region Private methods

    /// <summary>
    /// Builds one selector from placement and axis position, then uses it for both the horizontal
    /// and the vertical alignment, so the two properties always cover the same nodes.
    /// </summary>
    private static void ApplyAxisTitleAlignment (
        SyntaxPackageBuilder builder,
        Position axisPosition,
        ILabelPlacement labelPlacement,
        HorizontalAlignment horizontalAlignment,
        VerticalAlignment verticalAlignment) {

        // The argument order here is placement first, then position, which is the reverse of this
        // method's own parameters.
        var selector = AxisTitleSelector(labelPlacement, axisPosition);
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(horizontalAlignment, selector);
        builder.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(verticalAlignment, selector);
    }

    /// <summary>
    /// Category labels receive both alignments through one selector keyed only by chart direction.
    /// </summary>
    private static void ApplyCategoryLabelAlignment (
        SyntaxPackageBuilder builder,
        HorizontalAlignment horizontalAlignment,
        VerticalAlignment verticalAlignment,
        ChartDirection chartDirection) {

        // The selector matches nodes below category labels on charts with the given direction.
        var selector = CategoryLabelSelector(chartDirection);
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(horizontalAlignment, selector);
        builder.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(verticalAlignment, selector);
    }

    /// <summary>
    /// Builds the selectors for auxiliary shapes and their labels first, then registers fill,
    /// margin, border, line, number format, data and visibility rules on them. Several selectors
    /// are built from the same pieces so that label rules can target one shape family at a time.
    /// </summary>
    private static void ApplyDefaultAuxiliaryRules (SyntaxPackageBuilder builder) {
        // Default fill color for auxiliary shapes
        var fillValue = new ColorPropertyValue(ChartConstants.AutomaticAuxiliaryColor, PropertyOrigin.Default);

        // Default fill color for auxiliary shape labels
        var shapeLabelFillValue = Color.FromRgb(255, 255, 255);

        // Selector for auxiliary shapes
        var auxShapes = AnySelector.Create([
            new AnnotationTypeSelector<ClusteredCagrAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<StackedCagrAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<StackedValueJumpAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<ClusteredValueJumpAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<LevelDifferenceAuxiliaryAnnotation>()
        ]);
        // Selector for auxiliary shape labels
        var auxShapeLabels = new AllSelector(
            new AnnotationTypeSelector<AuxiliaryLabelAnnotation>(),
            new DescendantsOfSelector(auxShapes));
        // Selector for descendants of CAGR arrows
        var auxShapeCagrLabels = new DescendantsOfSelector(AnySelector.Create([
            new AnnotationTypeSelector<ClusteredCagrAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<StackedCagrAuxiliaryAnnotation>()
        ]));
        // Selector for auxiliary shape labels within ValueLine
        var auxShapeValueLineLabels = new AllSelector(
            new AnnotationTypeSelector<AuxiliaryLabelAnnotation>(),
            new DescendantsOfSelector(
                new AnnotationTypeSelector<ValueLineAuxiliaryAnnotation>()
            )
        );
        // Selector for auxiliary shape labels within ValueJump
        var auxShapeValueJumpLabels = new AllSelector(
            new AnnotationTypeSelector<AuxiliaryLabelAnnotation>(),
            new DescendantsOfSelector(
                AnySelector.Create([
                    new AnnotationTypeSelector<StackedValueJumpAuxiliaryAnnotation>(),
                    new AnnotationTypeSelector<ClusteredValueJumpAuxiliaryAnnotation>()
                ])
            )
        );
        // Selector for any 100 percent chart
        var any100Percent = PlotKindSelector.Any100();
        // Selector for auxiliary shape labels within LevelDifference used for any other charts but 100 percent
        var auxShapeValueLineAndJumpLabelsNot100Percent = new AllSelector(
            new AnnotationTypeSelector<AuxiliaryLabelAnnotation>(),
            new DescendantsOfSelector(
                AnySelector.Create([
                    new AnnotationTypeSelector<LevelDifferenceAuxiliaryAnnotation>()
                ])
            ), new NotSelector(
                new DescendantsOfSelector(
                    any100Percent
                )
            )
        );
        // Selector for auxiliary shape labels within LevelDifference only used for any 100 percent chart
        var auxShapeValueLineAndJumpLabels100Percent = new AllSelector(
            new AnnotationTypeSelector<AuxiliaryLabelAnnotation>(),
            new DescendantsOfSelector(new AnnotationTypeSelector<LevelDifferenceAuxiliaryAnnotation>()),
            new DescendantsOfSelector(
                any100Percent
            )
        );

        // Auxiliary shapes core properties
        builder.SetProperty<CornerRadiusProperty, Thickness>(new Thickness(5), auxShapeValueJumpLabels);
        // Every auxiliary annotation gets the automatic auxiliary color. The same value is reused
        // below as the border color of shape labels, so the borders match the shapes.
        builder.SetProperty<FillProperty, Color>(fillValue, new AnnotationTypeSelector<IAuxiliarySyntaxAnnotation>());
        // White applies to all auxiliary labels. The rules on the next lines set fills again for
        // the narrower sets of labels under auxiliary shapes and under value lines.
        builder.SetProperty<FillProperty, Color>(shapeLabelFillValue, new AnnotationTypeSelector<AuxiliaryLabelAnnotation>());
        // Only text flows inside one of the five listed shape types get the 4, 2, 4, 2 margin;
        // text under value lines is not in that set.
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(4, 2, 4, 2), new AllSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>(), new DescendantsOfSelector(auxShapes)));
        // Labels under auxiliary shapes get a one-unit border in the shape color.
        builder.SetProperty<BorderThicknessProperty, double>(1, auxShapeLabels);
        builder.SetProperty<BorderColorProperty, Color>(fillValue, auxShapeLabels);
        // Labels under the listed auxiliary shapes get the automatic label fill, registered after
        // the general white label fill.
        builder.SetProperty<FillProperty, Color>(new ColorPropertyValue(ChartConstants.AutomaticAuxiliaryLabelFill, PropertyOrigin.Default), auxShapeLabels);
        // Value-line labels are outside the auxShapes set, so they get a transparent fill instead
        // of the label fill above.
        builder.SetProperty<FillProperty, Color>(Colors.Transparent, auxShapeValueLineLabels);

        // CAGR line thickness
        builder.SetProperty<LineThicknessProperty, double>(1.5, new AnnotationTypeSelector<ClusteredCagrAuxiliaryAnnotation>());
        // Both CAGR variants share the 1.5 thickness, which is thicker than the value jump and
        // value line shapes below.
        builder.SetProperty<LineThicknessProperty, double>(1.5, new AnnotationTypeSelector<StackedCagrAuxiliaryAnnotation>());
        // ValueJump line thickness
        builder.SetProperty<LineThicknessProperty, double>(1, new AnnotationTypeSelector<StackedValueJumpAuxiliaryAnnotation>());
        // Clustered and stacked value jumps share a thickness of 1.
        builder.SetProperty<LineThicknessProperty, double>(1, new AnnotationTypeSelector<ClusteredValueJumpAuxiliaryAnnotation>());
        // ValueLine line thickness
        builder.SetProperty<LineThicknessProperty, double>(1, new AnnotationTypeSelector<ValueLineAuxiliaryAnnotation>());
        // LevelDifference line
        builder.SetProperty<LineThicknessProperty, double>(1.5, new AnnotationTypeSelector<LevelDifferenceAuxiliaryAnnotation>());

        // Signed percent for CAGR and 100% labels
        builder.SetProperty<NumberFormatProperty, INumberFormat>(new NumberFormatWithoutLocale(CompositeNumberFormat.SignedPercent), auxShapeCagrLabels);
        // CAGR labels and level-difference labels on 100 percent charts show a signed percent
        // without locale. Level-difference labels on other charts get no format rule here and keep
        // the data-derived format.
        builder.SetProperty<NumberFormatProperty, INumberFormat>(new NumberFormatWithoutLocale(CompositeNumberFormat.SignedPercent), auxShapeValueLineAndJumpLabels100Percent);
        // Calculated label values
        builder.SetProperty<DataProperty, Text>(new CalculatedLabelDataPropertyValue(ValueJumpLabelValueCalculation.Instance), auxShapeValueJumpLabels);
        // The 100 percent selector and the not-100 percent selector differ only by a NotSelector
        // around the same condition, so each level-difference label gets exactly one of these two
        // calculations: a percent on 100 percent charts and an absolute value elsewhere.
        builder.SetProperty<DataProperty, Text>(new CalculatedLabelDataPropertyValue(LevelDifferenceLabelPercentCalculation.Instance), auxShapeValueLineAndJumpLabels100Percent);
        // Example: a level-difference label on an ordinary stacked chart has no 100 percent
        // ancestor, so it matches only this selector and uses the absolute calculation.
        builder.SetProperty<DataProperty, Text>(new CalculatedLabelDataPropertyValue(AbsoluteLabelValueCalculation.Instance), auxShapeValueLineAndJumpLabelsNot100Percent);

        // Auxiliary labels are visible by default
        builder.SetProperty<VisibilityProperty, bool>(true, new AnnotationTypeSelector<AuxiliaryLabelAnnotation>());

    }

    /// <summary>
    /// Sets the foreground for all nodes and a base fill for graphics, then ties series graphics,
    /// radar fills, borders and thickness to the owning series through ancestor bindings.
    /// </summary>
    private static void ApplyDefaultColorRules (SyntaxPackageBuilder builder) {
        // Basic document colors
        builder.SetProperty<ForegroundProperty, Color>(new ColorPropertyValue(new HighContrastColorPointer(), PropertyOrigin.Default), new AllSelector ());

        // Grey 70, 70, 70 is the fill for anything in the graphics filter domain. The series and
        // gridline rules registered after it cover narrower sets of nodes.
        builder.SetProperty<FillProperty, Color>(Color.FromRgb(70, 70, 70), new FilterDomainSelector(FilterDomain.Graphics));
        
        // Expect all graphics that support fill also to support line
        builder.SetProperty<FillProperty, Color>(
            PropertyValueBinding.RelativePath<Color, FillProperty>(new AncestorRelativeNodePath<IPlotSeriesAnnotation>()),
            new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>()
        );

        // Radar fill shapes take their fill from the nearest series ancestor, the same way series
        // graphics do above.
        builder.SetProperty<FillProperty, Color>(
            PropertyValueBinding.RelativePath<Color, FillProperty>(new AncestorRelativeNodePath<IPlotSeriesAnnotation>()),
            new AnnotationTypeSelector<RadarFillGraphicsAnnotation>()
        );

        // The border color and border thickness of series graphics are also read from the series
        // ancestor, matching the comment above that graphics with a fill also carry a line.
        builder.SetProperty<BorderColorProperty, Color>(
            PropertyValueBinding.RelativePath<Color, BorderColorProperty>(new AncestorRelativeNodePath<IPlotSeriesAnnotation>()),
            new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>()
        );
        // Without this binding, series graphics would have no border thickness rule of their own
        // in this method.
        builder.SetProperty<BorderThicknessProperty, double>(
            PropertyValueBinding.RelativePath<double, BorderThicknessProperty>(new AncestorRelativeNodePath<IPlotSeriesAnnotation>()),
            new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>()
        );

        // Gridlines
        builder.SetProperty<FillProperty, Color>(Color.FromRgb(226, 232, 240), new AnnotationTypeSelector<GridlineAnnotation>());
    }

    /// <summary>
    /// Puts a small margin on text flows directly under any label annotation. Because it uses
    /// ChildOfSelector, deeper descendants are not matched.
    /// </summary>
    private static void ApplyDefaultMarginRules (SyntaxPackageBuilder builder) {

        // Selector for all annotations of text flow type that is child of the label
        // annotation categories
        var label = AllSelector.Create (
            new AnnotationTypeSelector<TextFlowSyntaxAnnotation>(),
            new ChildOfSelector(new AnnotationTypeSelector<ILabelAnnotation>())
        );

        // Only the first and third components are non-zero, both 1.0.
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(1.0, 0.0, 1.0, 0.0), label);
    }

    private static void ApplyDefaultZOrderRules (SyntaxPackageBuilder builder, int baseZOrder) {
        // Default document ZOrder
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue (baseZOrder, PropertyOrigin.Default), new AllSelector ());
        // Ordinary plot series elements
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2005, PropertyOrigin.Default),
            new AnnotationTypeSelector<IPlotSeriesAnnotation>());
        // Line Plot series higher then all others to "ignore" areas that are under.
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2007, PropertyOrigin.Default),
            new AllSelector(new AnnotationTypeSelector<IPlotSeriesAnnotation>(), new DescendantsOfSelector(new PlotKindSelector(PlotKind.LinePlot))));
            
        //standard labels on top of series
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2011, PropertyOrigin.Default),
            new AnnotationTypeSelector<IStandardLabelAnnotation>());
        // Categorical labels on top of series
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2011, PropertyOrigin.Default),
            new AnnotationTypeSelector<CategoryLabelAnnotation>());
        
        // Total labels share the 2011 tier with standard, category and graphics labels, so these
        // label kinds are not ordered among themselves by these rules.
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2011, PropertyOrigin.Default),
            new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>());
        
        // Graphics labels are the last member of the 2011 label tier.
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2011, PropertyOrigin.Default),
            new AnnotationTypeSelector<GraphicsLabelAnnotation>());
        // Gridlines behind series
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2002, PropertyOrigin.Default),
            new AnnotationTypeSelector<GridlineAnnotation>());
        // Origo lines sit between gridlines (2002) and connectors (2004).
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue (2003, PropertyOrigin.Default),
            new AnnotationTypeSelector<OrigoLineAnnotation>());
        // Auxiliary shapes on top of everything
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2012, PropertyOrigin.Default),
            new AnnotationTypeSelector<IAuxiliarySyntaxAnnotation>());
        // Auxiliary labels and auxiliary shape labels use the small values 10 and 1, unlike the
        // 2000-range values used elsewhere in this method.
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(10, PropertyOrigin.Default),
            new AnnotationTypeSelector<AuxiliaryLabelAnnotation>());
        // Auxiliary shape labels get 1, the lowest value set in this method.
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(1, PropertyOrigin.Default),
            new AnnotationTypeSelector<AuxiliaryShapeLabelAnnotation>());
        // Connector line positioned below series
        builder.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue (2004, PropertyOrigin.Default),
            new AnnotationTypeSelector<ConnectorAuxiliaryAnnotation>());
        }
        
        /// <summary>
        /// Passes series styling down in two steps. Scatter data points bind fill, border color and
        /// border thickness to their series ancestor, and the graphics directly under each data
        /// point bind to that data point. A series color therefore reaches the point graphics
        /// through the data point.
        /// </summary>
        private static void ApplyScatterRules(SyntaxPackageBuilder builder) {
            // Intermediate rule to support scatter charts
            var scatterDataPoints = new AnnotationTypeSelector<ScatterDataPointAnnotation>();
            // Only series graphics that are direct children of a scatter data point match, so
            // other series graphics keep the general bindings set in ApplyDefaultColorRules.
            var scatterItemGraphics = new AllSelector(new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(), new ChildOfSelector(scatterDataPoints));
            // Both path objects are created once and shared by the three rules that use each of
            // them.
            var ancestorNodePath = new AncestorRelativeNodePath<IPlotSeriesAnnotation>();
            var ancestorScatterDataPointPath = new AncestorRelativeNodePath<ScatterDataPointAnnotation>();
            // First step: a scatter data point reads fill, border color and border thickness from
            // its nearest series ancestor.
            builder.SetProperty<FillProperty, Color>(PropertyValueBinding.RelativePath<Color, FillProperty>(ancestorNodePath), scatterDataPoints);
            builder.SetProperty<BorderColorProperty, Color>(PropertyValueBinding.RelativePath<Color, BorderColorProperty>(ancestorNodePath), scatterDataPoints);
            builder.SetProperty<BorderThicknessProperty, double>(PropertyValueBinding.RelativePath<double, BorderThicknessProperty>(ancestorNodePath), scatterDataPoints);
            // Second step: the point graphics read the same three properties from the nearest
            // scatter data point, which already holds the series values bound above.
            builder.SetProperty<FillProperty, Color>(PropertyValueBinding.RelativePath<Color, FillProperty>(ancestorScatterDataPointPath), scatterItemGraphics);
            builder.SetProperty<BorderColorProperty, Color>(PropertyValueBinding.RelativePath<Color, BorderColorProperty>(ancestorScatterDataPointPath), scatterItemGraphics);
            builder.SetProperty<BorderThicknessProperty, double>(
                PropertyValueBinding.RelativePath<double, BorderThicknessProperty>(ancestorScatterDataPointPath),
                scatterItemGraphics
            );
        }
        
    /// <summary>
    /// Sets only the horizontal alignment of full series labels. Vertical alignment is left to
    /// other rules.
    /// </summary>
    private static void ApplySeriesLabelAlignment (
        SyntaxPackageBuilder builder,
        HorizontalAlignment horizontalAlignment,
        ILabelPlacement labelPlacement,
        ChartDirection chartDirection) {
        
        // The selector matches descendants of full series labels that have both the given
        // placement and the given chart direction.
        var selector = SeriesLabelSelector(labelPlacement, chartDirection);
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(horizontalAlignment, selector);
    }

    /// <summary>
    /// Registers the presentation's theme font for all nodes only when that font validates against
    /// the builder's ambient context.
    /// </summary>
    private static void ApplyThemeFontFamily(SyntaxPackageBuilder builder) {
        // The font is resolved from the presentation key, not named directly.
        var fontFamily = new FontFamilyPropertyValue(FontFamilyKey.ResolveFromPresentation, PropertyOrigin.Default);
        // Validation happens once, when the rules are being built.
        if (fontFamily.Validate(builder.AmbientContext)) {
            builder.SetProperty<FontFamilyProperty, ImmutableFontFamily>(fontFamily, new AllSelector());
        }
        else {
            // On failure no font rule is registered and a notification is reported through the
            // builder, so the rest of the defaults are still applied.
            builder.ReportNotification(new ThemeFontNotAvailableNotification());
        }
    }

    /// <summary>
    /// Matches descendants of nodes that have the given label placement and lie below an axis at
    /// the given position. The text inside an axis title is styled, not the title node itself.
    /// </summary>
    private static DescendantsOfSelector AxisTitleSelector (ILabelPlacement labelPlacement, Position position) {
        return new DescendantsOfSelector(
            new AllSelector(new LabelPlacementSelector(labelPlacement),
                new DescendantsOfSelector(new AxisPositionSelector(position))));
    }

    /// <summary>
    /// Targets descendants of category labels on charts with the given direction rather than the
    /// labels themselves.
    /// </summary>
    private static DescendantsOfSelector CategoryLabelSelector (ChartDirection chartDirection) {
        return new DescendantsOfSelector(new AllSelector(
            new AnnotationTypeSelector<CategoryLabelAnnotation>(),
            new ChartDirectionSelector(chartDirection)));
    }

    /// <summary>
    /// Restricted to full series labels, so other series label types get no alignment from these
    /// rules.
    /// </summary>
    private static DescendantsOfSelector SeriesLabelSelector (ILabelPlacement labelPlacement, ChartDirection chartDirection) {
        return new DescendantsOfSelector(
            new AllSelector(new SeriesLabelTypeSelector(SeriesLabelType.Full), new LabelPlacementSelector(labelPlacement),
                new ChartDirectionSelector(chartDirection)));
    }

    /// <summary>
    /// Gives every list item the same hanging indentation, and gives each list level a left
    /// indentation of level times the step, with a cap at the last supported level.
    /// </summary>
    private static void SetDefaultListIndentationsProperties (SyntaxPackageBuilder builder) {
        // Both constants use the same value in points, so the hanging indent equals one level
        // step.
        const double LevelIndentationInPoints = 17.00787402;
        const double HangingIndentationInPoints = 17.00787402;
        // Nine levels means indices 0 through 8. The loop covers 0 to 7 with exact matches, and
        // the final rule covers 8 and above.
        const int SupportedListIndentationLevels = 9;

        // ListItemSelector.Any applies the hanging indent to every list item regardless of level.
        builder.SetProperty<RulerHangingIndentationProperty, double>(HangingIndentationInPoints, ListItemSelector.Any);
        // The loop runs eight times because the bound is 9 - 1.
        for (var i = 0; i < SupportedListIndentationLevels - 1; i++) {
            // Example: level 0 gets 0 and level 3 gets 3 × 17.00787402 = 51.02362206 points.
            builder.SetProperty<RulerLeftIndentationProperty, double>(i * LevelIndentationInPoints,
                new ListItemSelector(i, LevelComparisonOperation.Equal));
        }
        
        // The GreaterThanOrEqual comparison caps deeper items: level 8 and any deeper level get 8
        // × 17.00787402 = 136.06299216 points.
        builder.SetProperty<RulerLeftIndentationProperty, double>(
            (SupportedListIndentationLevels - 1) * LevelIndentationInPoints,
            new ListItemSelector(SupportedListIndentationLevels - 1, LevelComparisonOperation.GreaterThanOrEqual));
    }
    #endregion

}
