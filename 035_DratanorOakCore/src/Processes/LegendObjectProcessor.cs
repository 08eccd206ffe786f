/*
 * Builds the syntax package that describes a legend and defines the result types that carry a
 * processed legend. CreateSyntaxPackage looks up the linked page object and modifier, then takes
 * the plot definition from a chart modifier. It makes one legend entry per visible series, each
 * holding a graphics child and a text child, and wraps the entries in a single legend tree. It
 * then registers the resolvers in an ambient context, sets the font on every node, and fills each
 * graphics node with a colour from the plot's scheme chosen by its position.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Data.Infrastructure;
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes;

public static class LegendObjectProcessor
{
    public static ISyntaxPackage CreateSyntaxPackage(LegendObject legendObject, Project project, ResourceCollection resources, IProjectInspection projectInspection, ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver, ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver, ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver)
    {
        // Both lookups must succeed; a missing linked page object or modifier stops the build with
        // InvalidOperationException before any tree is made.
        var pageObject = projectInspection.FindPageObject<IModifiablePageObject>(project, legendObject.LinkedPageObjectKey);
        if (pageObject is null)
            throw new InvalidOperationException("Failed to find PageObject legend is based on");

        var modifier = projectInspection.FindModifier(project, legendObject.ModifierKey);
        if (modifier is null)
            throw new InvalidOperationException("Failed to find modifier legend is based on");

        // Only a ChartModifier supplies a plot definition; its series and colour key drive every
        // legend entry built below.
        var plotDef = GetPlotDefinition(modifier);

        var series = plotDef.Series;
        var colorScheme = plotDef.ColorKey;

        var treeArray = new List<SyntaxNode>();

        // An empty series list still yields one placeholder entry labelled "Series 1" with
        // SeriesKey.Empty, so an empty chart still shows one legend row.
        if (series.Items.IsEmpty == true)
        {
            var text = Text.FromString("Series 1");

            var graphicsNode = new SyntaxNode(new TextFlowSyntaxAnnotation(legendObject, new ConcreteDataPointer(text)));

            var graphicsNode2 = new SyntaxNode(new LegendSeriesGraphicsAnnotation(legendObject));

            var seriesAnnotation = new LegendSeriesAnnotation(legendObject, plotDef.Key, SeriesKey.Empty, PlotKind.Bar, text);

            // Children go graphics first, then text; the fill loop below finds the graphics child
            // by its annotation type, not by its position.
            var legendSeriesNode = new SyntaxNode(seriesAnnotation, [ graphicsNode2, graphicsNode ]);
            treeArray.Add(legendSeriesNode);
        }
        else
        {
            // Emptiness is checked on Items but only visible series are iterated, so when every
            // series is hidden the legend node gets no children.
            foreach (var serie in series.VisibleSeries())
            {
                var seriesText = serie.SeriesName.Value;

                var graphicsNode = new SyntaxNode(new TextFlowSyntaxAnnotation(legendObject, new ConcreteDataPointer(seriesText)));

                var graphicsNode2 = new SyntaxNode(new LegendSeriesGraphicsAnnotation(legendObject));

                var seriesAnnotation = new LegendSeriesAnnotation(legendObject, plotDef.Key, serie.Key, PlotKind.Bar, seriesText);

                var legendSeriesNode = new SyntaxNode(seriesAnnotation, [ graphicsNode2, graphicsNode ]);
                treeArray.Add(legendSeriesNode);
            }
        }

        
        var legendNode = new SyntaxNode(new LegendAnnotation(legendObject), treeArray.ToImmutableList());
        var tree = new SyntaxTree(legendNode);


        // Each Add returns a new context, hence the reassignment; the font resolver must be
        // registered here before the font value is validated against this context.
        var ambientContext = SyntaxAmbientContext.Empty;
        ambientContext = ambientContext.Add<IColorSchemePointer, IColorScheme>(colorSchemeResolver);
        ambientContext = ambientContext.Add<IExternalColorPointer, Color>(colorResolver);
        ambientContext = ambientContext.Add<FontFamilyKey, ImmutableFontFamily>(fontResolver);
        ambientContext = ambientContext.Add<ResourceItemKey, IResourceItem>(resources);


        var calculations = new SyntaxCalculationCollection();

        var properties = SyntaxPropertyCollection.Create(new DefaultSyntaxPropertyFallbackResolver());
        IPageObjectNotificationCollection notifications = new PageObjectModifierNotificationCollection(); 

        // The font is resolved from the presentation; if validation fails, no font property is set
        // and a FontNotAvailableNotification carrying the font's invariant name is recorded
        // instead.
        var fontKey = FontFamilyKey.ResolveFromPresentation;
        var fontValue = new FontFamilyPropertyValue(fontKey, PropertyOrigin.Default);

        if (fontValue.Validate(ambientContext))
        {
            // AllSelector applies this font to every node in the tree.
            properties = properties.SetProperty<FontFamilyProperty, ImmutableFontFamily>(fontValue, new AllSelector());
        }
        else 
        {
            notifications = notifications.ReportNotification(new FontNotAvailableNotification(fontKey.InvariantName));
        }


        // The package is created before the fill pass because fills are set per node through
        // package.SetProperty, whose result is reassigned each time.
        ISyntaxPackage package = new SyntaxPackage(tree, properties, calculations, notifications, ambientContext);

        // The entry's index and the total entry count choose its colour from the scheme; with
        // three visible series the graphics nodes get indices 0, 1 and 2, each with count 3.
        for (var index = 0; index < treeArray.Count; index++)
        {
            var item = treeArray[index];

            var rectInstance = item.Children.FirstOrDefault(x => x.Annotation is LegendSeriesGraphicsAnnotation);
            if (rectInstance == null) continue;

            // ExactNodeSelector targets only this one graphics node for the fill.
            var selector = new ExactNodeSelector(rectInstance);

            package = package.SetProperty<FillProperty, Color>(new ColorSchemeBrush(colorScheme, index, treeArray.Count), selector, new NotificationTrace(legendObject, "Failed to get the color referenced"));
        }

        return package;
    }

    /// <summary>
    /// Accepts a nullable modifier, but any value that is not a ChartModifier, null included,
    /// throws.
    /// </summary>
    private static IPlotDefinition GetPlotDefinition(IModifier? modifier)
    {
        if (modifier is ChartModifier chartModifier)
        {
            return chartModifier.PlotDefinition;
        }
        throw new InvalidOperationException("Unsupported modifier type for legend");
    }
}

/// <summary>
/// Result of processing a LegendObject; all four constructor arguments are required, and the page
/// object, modifiable page object and position views all come from the same legend object.
/// </summary>
public sealed class LegendObjectResult : IPageObjectResult, IDataEquatable<IPageObjectResult>, IModifiablePageObjectResult, IRenderablePageObjectResult
{
    public LegendObjectResult(LegendObject legendObject, ModifierCollection modifiers, ISyntaxPackageResult package, ImmutableList<IPageObjectNotification> warnings)
    {
        LegendObject = legendObject ?? throw new ArgumentNullException(nameof(legendObject));
        Modifiers = modifiers ?? throw new ArgumentNullException(nameof(modifiers));
        Package = package ?? throw new ArgumentNullException(nameof(package));
        Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
    }

    public LegendObject LegendObject { get; }

    public IModifiablePageObject ModifiablePageObject => LegendObject;

    public ModifierCollection Modifiers { get; }

    public ISyntaxPackageResult Package { get; }

    public IPageObject PageObject => LegendObject;

    public IPositionDefinition Position => LegendObject.Position;

    public ImmutableList<IPageObjectNotification> Warnings { get; }
    
    public bool IsDataEqual(IPageObjectResult? other)
    {
        // Equality here is by reference only, so a separate instance holding the same data does
        // not compare as data-equal.
        if (ReferenceEquals(this, other)) return true;

        if (other is not LegendObjectResult chart) return false;

        return ReferenceEquals(this, other);
    }
}

public sealed class ChartLegendObjectResult : IPageObjectResult, IDataEquatable<IPageObjectResult>, IModifiablePageObjectResult, IRenderablePageObjectResult, IPlotReferencePageObjectResult
{
    /// <summary>
    /// Unlike LegendObjectResult, modifiers may be null here; the plot key and plot reference come
    /// straight from the chart legend object.
    /// </summary>
    public ChartLegendObjectResult(ChartLegendObject legendObject, ModifierCollection? modifiers, ISyntaxPackageResult package, ImmutableList<IPageObjectNotification> warnings)
    {
        LegendObject = legendObject ?? throw new ArgumentNullException(nameof(legendObject));
        Modifiers = modifiers;
        Package = package ?? throw new ArgumentNullException(nameof(package));
        Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
    }

    public ChartLegendObject LegendObject { get; }

    public IModifiablePageObject ModifiablePageObject => LegendObject;

    public ModifierCollection Modifiers { get; }

    public ISyntaxPackageResult Package { get; }

    public IPageObject PageObject => LegendObject;

    public PlotDefinitionKey PlotDefinitionReferenceKey => LegendObject.PlotKey;

    public IPlotReferencePageObject PlotDefinitionReference => LegendObject;

    public IPositionDefinition Position => LegendObject.Position;

    public ImmutableList<IPageObjectNotification> Warnings { get; }

    public bool IsDataEqual(IPageObjectResult? other)
    {
        if (ReferenceEquals(this, other)) return true;

        if (other is not ChartLegendObjectResult chart) return false;

        return ReferenceEquals(this, other);
    }
}
