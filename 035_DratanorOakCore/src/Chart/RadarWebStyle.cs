/*
 * Supplies the default look of a radar chart's web, with horizontal gridlines acting as rings and
 * the category axis acting as spokes. SeedWeb pushes thickness and fill-colour customizations for
 * both targets onto a plot style, plus a long-dash style for rings only. IsSeeded detects earlier
 * seeding from line-thickness entries alone. ResolveRenderStyle and EnsureSeededForEdit use it so
 * that the defaults are added only when absent, either at render time or before a web or axis
 * property is edited.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Chart;

internal static class RadarWebStyle
{
    public const double DefaultThickness = 0.75;
    /// <summary>
    /// Used as the red, green and blue channel alike for the spoke colour.
    /// </summary>
    public const byte DefaultGrey = 191;

    /// <summary>
    /// Gridline direction that carries the radar rings.
    /// </summary>
    public static ChartDirection RingDirection => ChartDirection.Horizontal;

    public static IColorPointer DefaultColor =>
        ColorPointer.FromRgb(DefaultGrey, DefaultGrey, DefaultGrey);

    public static IColorPointer DefaultRingColor =>
        new PageColorPointer(ThemeBaseIndex.Background1, ThemeVariationIndex.Variation2);

    public static Line DefaultRingDash => Line.LongDash;

    /// <summary>
    /// Any gridline thickness entry counts, whatever its direction. Fill-colour and dash entries
    /// are not checked.
    /// </summary>
    public static bool IsSeeded(StaticPlotStyle style) =>
        style.LineThickness.Customizations.Any(
            x => x.Target is GridlineForDirectionCustomizationTarget);

    /// <summary>
    /// Rings and spokes both get 0.75.
    /// </summary>
    public static StaticPlotStyle SeedWebDefaults(StaticPlotStyle style) =>
        SeedWeb(style, DefaultThickness, DefaultThickness);

    /// <summary>
    /// Returns <paramref name="style"/> as-is when the radar web customizations are
    /// already present; otherwise seeds the radar web defaults.
    /// </summary>
    public static StaticPlotStyle ResolveRenderStyle(StaticPlotStyle style) =>
        IsSeeded(style) ? style : SeedWebDefaults(style);

    public static bool IsWebTarget(IStaticCustomizationTarget target) =>
        target is GridlineForDirectionCustomizationTarget or
            CategoryAxisCustomizationTarget;

    /// <summary>
    /// Seeds radar web defaults before a web/axis property is applied in the modifier UI.
    /// </summary>
    public static IStaticStylePlotDefinition EnsureSeededForEdit(
        IStaticStylePlotDefinition definition,
        IStaticCustomizationTarget target)
    {
        // Other plot types, a null target and targets outside the web are passed through
        // unchanged.
        if (definition is not RadarPlotDefinition || target == null || !IsWebTarget(target))
        {
            return definition;
        }

        var style = definition.Style;
        // Seeding only when absent avoids pushing the defaults again on each edit.
        if (!IsSeeded(style))
        {
            return definition.WithStyle(SeedWebDefaults(style));
        }

        return definition;
    }

    public static StaticPlotStyle Seed(
        StaticPlotStyle style,
        double ringThickness,
        double spokeThickness) =>
        SeedWeb(style, ringThickness, spokeThickness);

    public static StaticPlotStyle SeedWeb(
        StaticPlotStyle style,
        double ringThickness,
        double spokeThickness)
    {
        var ringTarget = new GridlineForDirectionCustomizationTarget(RingDirection);
        var spokeTarget = new CategoryAxisCustomizationTarget();

        // Each block reads from the style returned by the previous block and Pipe feeds it into
        // the matching With method. Reading an earlier style here would drop the customizations
        // already added.
        style = style.LineThickness
            .Push(StaticCustomization.Create<double>(ringTarget, ringThickness))
            .Push(StaticCustomization.Create<double>(spokeTarget, spokeThickness))
            .Pipe(style.WithLineThickness);

        // Rings take a theme background variation, while spokes take the fixed grey.
        style = style.FillColor
            .Push(StaticCustomization.Create<IColorPointer>(
                ringTarget,
                DefaultRingColor))
            .Push(StaticCustomization.Create<IColorPointer>(
                spokeTarget,
                DefaultColor))
            .Pipe(style.WithFillColor);

        // Only rings get a dash entry, so spokes keep whatever dash style the plot already has.
        style = style.LineDashStyle
            .Push(StaticCustomization.Create<Line>(ringTarget, DefaultRingDash))
            .Pipe(style.WithLineDashStyle);

        return style;
    }
}
