/*
 * Builds a small syntax package by hand, a chart node with two plot series nodes, and resolves the
 * fill each series ends up with. SeriesFills first sets a colour scheme brush on each series and
 * then applies the given modifiers in order. A modifier's colour therefore replaces the scheme's
 * only where its filter selects a series. The ColorSchemeResolver placed in the ambient context
 * turns a scheme pointer into colours. The second test shows the resolver rejecting a custom
 * scheme that the resources do not hold.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Xunit;

namespace Dratanor.Tests.OakCore.Charts;

/// <summary>
/// The fill of a chart's series: the plot definition gives each series a brush of its colour scheme,
/// a fill modifier overrides it where its filters reach, and a scheme the project does not hold is
/// reported rather than drawn.
/// </summary>
public sealed class ChartFillTests
{
    /// <summary>
    /// An empty type whose instance identifies the chart; the plot definition producer and the
    /// chart annotation share the same instance.
    /// </summary>
    private sealed class Chart : ISyntaxNodeProducer;

    /// <summary>
    /// Only the background colour is available and every theme colour lookup throws, so these tests
    /// work only with schemes that never ask the theme for a colour.
    /// </summary>
    private sealed class NoTheme : IThemeColorCollection
    {
        public Color BackgroundColor => Colors.White;
        public ThemeColor this[ThemeBaseIndex baseIndex, ThemeVariationIndex variationIndex] => throw new NotSupportedException();
    }

    private static readonly Color s_blue = Color.FromRgb(0, 0, 200);
    private static readonly Color s_red = Color.FromRgb(200, 0, 0);
    private static readonly SeriesKey s_first = SeriesKey.CreateUnique();
    private static readonly SeriesKey s_second = SeriesKey.CreateUnique();

    // Two series under a chart, each filled as the plot definitions fill theirs: a scheme brush at the
    // series' index, then the modifiers applied on top.
    private static Color[] SeriesFills(IColorSchemePointer scheme, params ISyntaxModifier[] modifiers)
    {
        var chart = new Chart();
        var owner = new PlotDefinitionProducer(PlotDefinitionKey.CreateUnique(), chart);
        SyntaxNode[] series = [
            new(new PlotSeriesAnnotation(s_first, owner, InheritDataPointer.Instance)),
            new(new PlotSeriesAnnotation(s_second, owner, InheritDataPointer.Instance))];
        var builder = new SyntaxPackageBuilder();
        builder.PushRootNode(new SyntaxNode(new ChartAnnotation(chart, ChartDirection.Horizontal, AllowOverflow: false), [.. series]));
        // The brushes resolve their IColorSchemePointer through the resolver registered under this
        // pairing in the ambient context.
        builder.AddToAmbientContext<IColorSchemePointer, IColorScheme>(new ColorSchemeResolver(ResourceCollection.Empty, new NoTheme()));
        var package = builder.ToPackage();
        // Each brush gets its series index and the series count, index i of 2. With a
        // single-colour scheme, both indices give the same blue.
        for (var i = 0; i < series.Length; i++)
            package = package.SetProperty<FillProperty, Color>(new ColorSchemeBrush(scheme, i, series.Length, PropertyOrigin.StaticFormatting), new ExactNodeSelector(series[i]), new NotificationTrace(owner, "Failed to get the color referenced", null));
        // The modifiers set their values after the brushes, and the first test shows that their
        // values win wherever their filters reach.
        foreach (var modifier in modifiers)
            package = modifier.Apply(package);

        var result = package.ToResult();
        var root = new SyntaxNodePath(result.SyntaxTree.RootNode);
        var properties = SyntaxPropertyResolver.From(result);
        // root.Traverse(i) is the chart root's i-th child, which is series[i] in the order the
        // nodes were pushed.
        return [.. series.Select((_, i) => properties.ResolveValue<Color, FillProperty>(root.Traverse(i)))];
    }

    [Fact]
    public void A_fill_modifier_recolours_the_series_its_filter_picks_over_the_plot_scheme()
    {
        var scheme = new SingleColorSchemePointer(ColorPointer.FromColor(s_blue));
        var fill = FillModifier.Default.WithColor(ColorPointer.FromColor(s_red));
        // The filter in the graphics domain limits the red fill to s_first, so s_second keeps the
        // scheme's blue.
        var onFirstSeries = fill.WithModifierCore(ModifierCore.Create(ModifierKey.CreateUnique(), FilterDomain.Graphics, [SeriesFilter.Create([s_first])], []));

        Assert.Equal([s_blue, s_blue], SeriesFills(scheme));
        Assert.Equal([s_red, s_blue], SeriesFills(scheme, (ISyntaxModifier)onFirstSeries));
    }

    [Fact]
    public void A_colour_scheme_the_project_does_not_hold_fails_validation_and_cannot_be_resolved()
    {
        var missing = new CustomColorSchemePointer(ResourceItemKey.CreateUnique());
        var resolver = new ColorSchemeResolver(ResourceCollection.Empty, new NoTheme());
        var context = SyntaxAmbientContext.Empty.Add<IColorSchemePointer, IColorScheme>(resolver);

        // The empty ResourceCollection holds no custom scheme. Validation reports the missing
        // scheme as false, while resolving it directly throws KeyNotFoundException.
        Assert.False(new ColorSchemeBrush(missing, 0, 1).Validate(context));
        Assert.Throws<KeyNotFoundException>(() => resolver.Resolve(missing));
    }
}
