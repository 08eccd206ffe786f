/*
 * Translates the axis, label, gridline, title and auxiliary settings of an imported content-model
 * plot into customizations on a plot definition's static style. The method first reads flags,
 * colours, thicknesses and title texts from the plot's value and category axes by pattern matching
 * on the plot kind. It then pushes customizations onto the style's collections and reassigns the
 * local style after each step. It returns the definition rebuilt with that style. Standard and
 * waterfall plots read their Value and Category axes, numeric plots read only their Y axis, and
 * radar plots only force category labels on.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

// One-shot translation a ContentModel parsed by Grunt.Interchange.V1 into IPlotDefinition

/// <summary>
/// imports <see cref="ChartContentModel"/> into <see cref="IPlotDefinition"/>
/// </summary>
public sealed partial class ContentModelImporter
{
    /// <summary>
    /// applies the axis, label, gridline and auxiliary styling of the content model plot to the static style of the plot definition
    /// </summary>
    private static IPlotDefinition ApplyStyleVisibility(Plot plot, IPlotDefinition plotDef)
    {
        // A definition without a static style is returned unchanged, so none of the content
        // model's styling reaches it.
        if (plotDef is not IStaticStylePlotDefinition withStyle)
            return plotDef;

        // Every section below starts from this local and reassigns it, so later sections build on
        // the customizations pushed by earlier ones.
        var style = withStyle.Style;

        // --------- compute label-visibility flags ---------
        var valueAxisLabels = plot switch
        {
            PlotStandard { Axes: { } a }  => a.Value?.ShowLabels ?? a.Value?.Visible ?? false,
            PlotNumeric { Axes: { } a }   => a.Y?.ShowLabels ?? a.Y?.Visible ?? false,
            PlotWaterfall { Axes: { } a } => a.Value?.ShowLabels ?? a.Value?.Visible ?? false,
            _                            => false,
        };
        // ShowLabels takes precedence over Visible when set. For example, Category.ShowLabels =
        // false with Visible = true gives false, and both null gives false. Radar plots get true
        // whatever their axes say, and numeric plots have no case here, so they get false.
        var categoryLabels = plot switch
        {
            PlotStandard { Axes: { } a }  => a.Category?.ShowLabels ?? a.Category?.Visible ?? false,
            PlotWaterfall { Axes: { } a } => a.Category?.ShowLabels ?? a.Category?.Visible ?? false,
            PlotRadar                    => true,
            _                            => false,
        };
        // True only when the axis is a LinearAxis whose Gridlines.Visible is true. Any other axis
        // type, a null axis or a null Axes gives false, and the whole gridline section below is
        // then skipped.
        var showGridlines = plot switch
        {
            PlotStandard { Axes: { } a }  => a.Value is LinearAxis { Gridlines.Visible: true },
            PlotNumeric { Axes: { } a }   => a.Y is LinearAxis { Gridlines.Visible: true },
            PlotWaterfall { Axes: { } a } => a.Value is LinearAxis { Gridlines.Visible: true },
            _                            => false,
        };

        // --------- apply the customisations ---------
        style = style
            // 1. label visibility
            .Visibility
            .Push(new StaticCustomization<bool>(new AllValueAxisLabelCustomizationTarget(), valueAxisLabels))
            .Push(new StaticCustomization<bool>(new AllCategoryLabelCustomizationTarget(), categoryLabels))
            .Pipe(style.WithVisibility)

            // 2. label placement (only when the label is visible)
            .Pipe(s => valueAxisLabels
                   ? s.LabelPlacement.Push(
                           new StaticCustomization<ILabelPlacement>(
                               new AllValueAxisLabelCustomizationTarget(),
                               AxisLabelPlacementOutside.All))
                      .Pipe(s.WithLabelPlacement)
                   : s)

            .Pipe(s => categoryLabels
                   ? s.LabelPlacement.Push(
                           new StaticCustomization<ILabelPlacement>(
                               new AllCategoryLabelCustomizationTarget(),
                               AxisLabelPlacementOutside.All))
                      .Pipe(s.WithLabelPlacement)
                   : s);

        // ── total label visibility & placement ──────────────────────────────
        if (plot.DataLabels?.TotalLabels is { } tlLabel)
        {
            // Only the exact string "none" hides total labels. Any other value counts as visible
            // and is passed to ImportLabelPlacement below.
            var totalLabelsVisible = tlLabel != "none";

            // The placement lambda receives the style that already carries the total-label
            // visibility, so both entries end up in the result. When the labels are hidden, no
            // placement is pushed. If ImportLabelPlacement yields null, the placement falls back
            // to LabelPlacementOutside.Instance.
            style = style
                .Visibility
                    .Push(new StaticCustomization<bool>(
                        new AllTotalLabelsCustomizationTarget(),
                        totalLabelsVisible))
                    .Pipe(style.WithVisibility)
                // placement (only when the label is visible)
                .Pipe(s => totalLabelsVisible
                       ? s.LabelPlacement.Push(
                               new StaticCustomization<ILabelPlacement>(
                                   new AllTotalLabelsCustomizationTarget(),
                                   ImportLabelPlacement(tlLabel) ?? LabelPlacementOutside.Instance))
                          .Pipe(s.WithLabelPlacement)
                       : s);
        }

        // ----- GRIDLINES ----------------------------
        if (showGridlines)
        {
            // Thickness comes from the same linear-axis gridline style that the visibility check
            // matched. 0.75 covers gridlines without a style and plots that none of the patterns match.
            var gridlineStyleThickness = plot switch
            {
                PlotStandard { Axes.Value: LinearAxis linear }  => linear.Gridlines.Style?.Thickness ?? 0.75,
                PlotNumeric { Axes.Y: LinearAxis linear }       => linear.Gridlines.Style?.Thickness ?? 0.75,
                PlotWaterfall { Axes.Value: LinearAxis linear } => linear.Gridlines.Style?.Thickness ?? 0.75,
                _ => 0.75,
            };
            // This thickness targets the value-axis gridlines and is separate from the axis line
            // thickness pushed further down for AllValueAxisCustomizationTarget.
            style = style
                .LineThickness.Push(new StaticCustomization<double>(new ValueAxisGridlinesCustomizationTarget(), gridlineStyleThickness))
                .Pipe(style.WithLineThickness);

            // A colour is found only when the linear axis has both a gridline style and a Color in
            // it. Otherwise this is null.
            var axisHexForLabels_gridlines = plot switch
            {
                PlotStandard  { Axes: var axes } when axes?.Value is LinearAxis { Gridlines.Style.Color: { } c } => c,
                PlotNumeric { Axes: var axes2 } when axes2?.Y is LinearAxis { Gridlines.Style.Color: { } c } => c,
                PlotWaterfall { Axes: var axes3 } when axes3?.Value is LinearAxis { Gridlines.Style.Color: { } c } => c,
                _ => (HexColor?)null,
            };
            // The cast to a nullable pointer gives both branches one type. A missing hex colour
            // skips ParseHexColorPointer entirely.
            var gridlinesColor = axisHexForLabels_gridlines is { } gridlinesHex
                ? (IColorPointer?)ParseHexColorPointer(gridlinesHex)
                : null;
            // Without a gridline colour the style's FillColor collection is left as it was.
            if (gridlinesColor != null)
            {
                // The gridline colour is applied as a fill colour for
                // AllGridlinesCustomizationTarget.
                style = style.FillColor
                             .Push(new StaticCustomization<IColorPointer>(
                             new AllGridlinesCustomizationTarget(), gridlinesColor))
                             .Pipe(style.WithFillColor);
            }
        }

        // ----- LINE THICKNESS ----------------------------
        var gridlineThickness = plot switch
        {
            PlotStandard { Axes: var axes }   => axes?.Value?.LineThickness ?? 0,
            PlotNumeric  { Axes: var axes2 }  => axes2?.Y?.LineThickness    ?? 0,
            PlotWaterfall { Axes: var axes3 } => axes3?.Value?.LineThickness ?? 0,
            _ => 0d,
        };
        // Unlike the gridline thickness, this push happens for every plot. A missing axis or
        // LineThickness, and any plot kind not matched above, gives 0. For example, a numeric plot
        // whose Y.LineThickness is 1.5 pushes 1.5.
        style = style
            .LineThickness.Push(new StaticCustomization<double>(new AllValueAxisCustomizationTarget(), gridlineThickness))
            .Pipe(style.WithLineThickness);

        // ---------- FONT COLOUR ----------
        var valueAxisLabelColor = plot switch
        {
            PlotStandard  { Axes: var axes } => axes?.Value?.LabelColor,
            PlotNumeric  { Axes: var axes2 } => axes2?.Y?.LabelColor,
            PlotWaterfall { Axes: var axes3 } => axes3?.Value?.LabelColor,
            _ => null,
        };
        // Null when the value axis has no LabelColor, and then no font colour is pushed for
        // value-axis labels.
        var valueAxisColor = valueAxisLabelColor is { } valueAxisHex
            ? (IColorPointer?)ParseHexColorPointer(valueAxisHex)
            : null;

        // ---------- CATEGORY LABEL COLOUR ----------
        var categoryLabelColor = plot switch
        {
            PlotStandard  { Axes: var axes } => axes?.Category?.LabelColor,
            PlotWaterfall { Axes: var axes2 }  => axes2?.Category?.LabelColor,
            _ => null,
        };
        // Despite its name, this holds the parsed category-axis label colour. Only standard and
        // waterfall plots can supply one.
        var valueAxisColor2 = categoryLabelColor is { } categoryHex
            ? (IColorPointer?)ParseHexColorPointer(categoryHex)
            : null;

        // The parsed colour is wrapped in ActualFontColorValue for
        // AllValueAxisLabelCustomizationTarget, and only when a colour was found.
        if (valueAxisColor != null)
            style = style
                .FontColor
                    .Push(new StaticCustomization<IFontColorValue>(
                        new AllValueAxisLabelCustomizationTarget(), new ActualFontColorValue(valueAxisColor)))
                    .Pipe(style.WithFontColor);
        // The same wrapping is applied to the category colour, pushed for
        // AllCategoryLabelCustomizationTarget.
        if (valueAxisColor2 != null)
            style = style
                .FontColor
                    .Push(new StaticCustomization<IFontColorValue>(
                        new AllCategoryLabelCustomizationTarget(), new ActualFontColorValue(valueAxisColor2)))
                    .Pipe(style.WithFontColor);
        // ---------- TEXT & PLACEMENT for the axis titles ----------
        var valueAxisTitle = plot switch
        {
            PlotStandard  { Axes: var axes } => axes?.Value?.Title?.Text,
            PlotNumeric  { Axes: var axes2 } => axes2?.Y?.Title?.Text,
            PlotWaterfall { Axes: var axes3 } => axes3?.Value?.Title?.Text,
            _ => null,
        };

        // Only standard and waterfall plots contribute a category title. Numeric and all other
        // plots fall through to null.
        var categoryAxisTitle = plot switch
        {
            PlotStandard  { Axes: var axes} => axes?.Category?.Title?.Text,
            PlotWaterfall  { Axes: var axes2 } => axes2?.Category?.Title?.Text,
            _ => null,
        };
        
        // A null title leaves LabelData untouched. A present title is converted with
        // Text.FromString and attached to all value-axis title labels.
        if (valueAxisTitle is not null)
            style = style
                .LabelData
                    .Push(new StaticCustomization<Text>(
                        new AllValueAxisTitleLabelCustomizationTarget(),
                        Text.FromString(valueAxisTitle)))
                    .Pipe(style.WithLabelData);
        // The category title goes to CategoryAxisTitleCustomizationTarget.
        if (categoryAxisTitle is not null)
            style = style
                .LabelData
                    .Push(new StaticCustomization<Text>(
                        new CategoryAxisTitleCustomizationTarget(),
                        Text.FromString(categoryAxisTitle)))
                    .Pipe(style.WithLabelData);

        // Placement follows plotDef.ChartDirection, not the content model. A horizontal chart puts
        // the category title outside in the middle, and any other direction puts it far and inner.
        ILabelPlacement categoryTitleLabelPlacement = plotDef.ChartDirection == ChartDirection.Horizontal
            ? AxisTitleLabelPlacementOutside.Middle
            : AxisTitleLabelPlacementFar.Inner;
        // This mirrors the category case. Horizontal gives the value-axis title
        // AxisTitleLabelPlacementFar.Inner, and any other direction gives
        // AxisTitleLabelPlacementOutside.Middle.
        ILabelPlacement valueAxisTitleLabelPlacement = plotDef.ChartDirection == ChartDirection.Horizontal
            ? AxisTitleLabelPlacementFar.Inner
            : AxisTitleLabelPlacementOutside.Middle;

        // Both title placements are pushed even when no title text was set above. They are chained
        // on one collection and applied with a single WithLabelPlacement.
        style = style.LabelPlacement
                     .Push(new StaticCustomization<ILabelPlacement>(
                         new CategoryAxisTitleCustomizationTarget(), categoryTitleLabelPlacement))
                     .Push(new StaticCustomization<ILabelPlacement>(
                         new AllValueAxisTitleLabelCustomizationTarget(), valueAxisTitleLabelPlacement))
                     .Pipe(style.WithLabelPlacement);

        
        // Only WaterfallFlexPlotDefinition gets these two visibility entries. They are set to true
        // independently of the TotalLabels value handled earlier.
        if (plotDef is WaterfallFlexPlotDefinition)
            style = style
                .Visibility
                // waterfall automatic series and total label override.
                    .Push(new StaticCustomization<bool>(
                        new WaterfallAutomaticSeriesCustomizationTarget(), true))
                    .Push(new StaticCustomization<bool>(
                        new WaterfallAutomaticTotalLabelCustomizationTarget(), true))
                    .Pipe(style.WithVisibility);

        // Content-model annotations and the definition's own Auxiliaries and AuxiliaryShapes are
        // all checked. The definition's auxiliaries must therefore already be populated before
        // this method runs for auxiliary labels to be switched on here. When triggered, the labels
        // are made visible and given AuxiliaryLabelPlacementDefault.Instance.
        if (plot.Annotations is { Count: > 0 }
            || plotDef.Auxiliaries.Length > 0
            || plotDef.AuxiliaryShapes.Length > 0)
            style = style
                .Visibility
                    .Push(new StaticCustomization<bool>(
                        new AllAuxiliaryLabelCustomizationTarget(), true))
                    .Pipe(style.WithVisibility)
                .Pipe(s => s.LabelPlacement
                    .Push(new StaticCustomization<ILabelPlacement>(
                        new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
                    .Pipe(s.WithLabelPlacement));

        // The accumulated style goes back through the static-style view. The caller gets a new
        // definition, while the plotDef argument itself is not reassigned.
        return withStyle.WithStyle(style);
    }
}
