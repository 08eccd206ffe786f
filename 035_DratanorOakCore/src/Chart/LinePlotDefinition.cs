/*
 * An immutable description of a line chart, which validates its values on construction and writes
 * them into a syntax package. Every With method builds a full new instance through the
 * constructor, so the same checks run for each changed value. Apply first sets legacy marker and
 * line-thickness properties on nodes selected by annotation type and by a producer built from Key,
 * then passes itself to PlotGenerationModule.InjectStandardPlot. ApplyPlot routes to ApplyLine,
 * which adds a root plot node, its axis-clipping and auxiliary nodes, and two nodes for each
 * generated series. The nested Serializer maps members to numbered slots, and its Migrate fills
 * newer slots from older ones in an order where later steps read slots that earlier steps wrote.
 */
using System.Buffers;
using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Equals compares every value the constructor stores, but GetHashCode uses only Key. Equal
/// instances therefore always share a hash, and instances that differ only outside Key collide.
/// </summary>
public sealed class LinePlotDefinition : IStandardPlotDefinition, ILinePlotDefinition, IPlotDefinitionWithCategoryAxis, IEquatable<LinePlotDefinition>
{
    /// <summary>
    /// The order of checks decides which exception a caller sees: thickness is checked first, then
    /// the axis count, then null references as each value is assigned. Only colorKey, style and
    /// categoryAxis are null-checked; the other arguments are stored as given.
    /// </summary>
    public LinePlotDefinition(PlotDefinitionKey key, IColorSchemePointer colorKey, double lineThickness, MarkerKind markerKind, uint markerSize,
        ModableValue<IColorPointer> markerColor, ImmutableArray<ValueAxisSettings> valueAxisSettings, SeriesStructure series,
        ImmutableArray<IModifierAuxiliary> auxiliaries, ImmutableArray<IAuxiliaryShape> auxiliaryShapes, ModableValue<Thickness> margin, StaticPlotStyle style,
        ChartDirection chartDirection, ICategoryAxisSettings categoryAxis, bool useSmoothLines, bool indexValue, bool useConfidence)
    {
        // Rejects thicknesses the helper does not treat as greater than or close to zero. A small
        // negative value within its tolerance may therefore pass, so zero and near-zero
        // thicknesses are allowed.
        if (!lineThickness.IsGreaterThanOrCloseTo(0d)) {
            throw new ArgumentOutOfRangeException(nameof(lineThickness), "Line thickness must be greater than or equal to 0");
        }

        // NaN and both infinities are rejected here, whatever the comparison above did with them.
        // Stored thicknesses are therefore always finite.
        if (double.IsNaN(lineThickness) || double.IsInfinity(lineThickness)) {
            throw new ArgumentOutOfRangeException(nameof(lineThickness), "Line thickness cannot be nan or infinite");
        }

        // At least one value axis is required, so passing ImmutableArray.Empty throws. Reading
        // Length on a default (uninitialized) ImmutableArray throws before this check can report
        // anything.
        if (valueAxisSettings.Length < 1) {
            throw new ArgumentException("Must have atleast one value axis", nameof(valueAxisSettings));
        }

        ColorKey = colorKey ?? throw new ArgumentNullException(nameof(colorKey));
        LineThickness = lineThickness;
        MarkerKind = markerKind;
        MarkerSize = markerSize;
        MarkerColor = markerColor;
        ValueAxisSettings = valueAxisSettings;
        Series = series;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        Margin = margin;
        Style = style ?? throw new ArgumentNullException(nameof(style));
        Key = key;
        ChartDirection = chartDirection;
        CategoryAxis = categoryAxis ?? throw new ArgumentNullException(nameof(categoryAxis));
        UseSmoothLines = useSmoothLines;
        IndexValue = indexValue;
        UseConfidence = useConfidence;
    }

    /// <summary>
    /// The margin used by Create, and by migration when neither the old nor the new margin slot was
    /// stored. It is in Inherit mode, so ApplyLine, which only writes a margin in Manual mode,
    /// writes none for it.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4d);

    /// <summary>
    /// Auxiliaries and AuxiliaryShapes are passed together to
    /// PlotDefinitionResources.InjectAuxiliaryNodes in ApplyLine, and Equals compares them element
    /// by element.
    /// </summary>
    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }

    /// <inheritdoc />
    public PointDistribution AvailablePointDistributions =>
        PointDistribution.Center | PointDistribution.Extended;

    /// <inheritdoc />
    public ICategoryAxisSettings CategoryAxis { get; }

    /// <inheritdoc />
    public ChartDirection ChartDirection { get; }

    /// <inheritdoc />
    public IColorSchemePointer ColorKey { get; }

    /// <inheritdoc />
    public AxisType DefaultAxisType => defaultAxisType;

    /// <inheritdoc />
    public PointDistribution DefaultPointDistribution => defaultPointDistribution;

    /// <inheritdoc />
    public AbstractIcons Icon => AbstractIcons.Product_ACT2;

    /// <inheritdoc />
    public bool IndexValue { get; }

    /// <inheritdoc />
    public PlotDefinitionKey Key { get; }

    /// <inheritdoc />
    public double LineThickness { get; }

    /// <inheritdoc />
    public ModableValue<Thickness> Margin { get; }

    /// <inheritdoc />
    public ModableValue<IColorPointer> MarkerColor { get; }

    /// <inheritdoc />
    public MarkerKind MarkerKind { get; }

    /// <inheritdoc />
    public uint MarkerSize { get; }

    /// <inheritdoc />
    public SeriesStructure Series { get; }

    /// <inheritdoc />
    public StaticPlotStyle Style { get; }

    /// <inheritdoc />
    public bool SupportsMultipleAxis => true;

    /// <inheritdoc />
    public bool UseConfidence { get; }

    /// <inheritdoc />
    public bool UseSmoothLines { get; }

    /// <inheritdoc />
    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    /// <summary>
    /// Creates a horizontal line chart configuration with default settings
    /// </summary>
    /// <param name="colorKey">The color to use for all the lines</param>
    /// <param name="valueAxisKeyGenerator">Generator for the value axis</param>
    /// <returns>The new configuration</returns>
    public static LinePlotDefinition CreateHorizontal(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        // Draws the next key from the generator and attaches it to the invisible horizontal axis
        // preset. The series start as an empty row structure, matching the migration rule that
        // treats non-column series as horizontal.
        ValueAxisSettings settings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleHorizontal.WithKey(valueAxisKeyGenerator.GetNext());
        return Create(colorKey, ChartDirection.Horizontal, settings, SeriesStructure.EmptyRow);
    }

    /// <summary>
    /// Creates a horizontal line chart configuration with default settings
    /// </summary>
    /// <param name="colorKey">The color to use for all the lines</param>
    /// <param name="valueAxisKeyGenerator">Generator for the value axis</param>
    /// <returns>The new configuration</returns>
    public static LinePlotDefinition CreateIndexed(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        // Identical to CreateHorizontal except that indexed is true. This makes ApplyLine set the
        // indexed data property on the series nodes under the plot.
        ValueAxisSettings settings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleHorizontal.WithKey(valueAxisKeyGenerator.GetNext());
        return Create(colorKey, ChartDirection.Horizontal, settings, SeriesStructure.EmptyRow, true);
    }

    /// <summary>
    /// Creates a vertical line chart configuration with default settings
    /// </summary>
    /// <param name="colorKey">The color to use for all the lines</param>
    /// <param name="valueAxisKeyGenerator">Generator for the value axis</param>
    /// <returns>The new configuration</returns>
    public static LinePlotDefinition CreateVertical(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        // Uses the invisible vertical axis preset and SeriesStructure.Empty instead of the row
        // structure used by the horizontal factories.
        ValueAxisSettings settings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleVertical.WithKey(valueAxisKeyGenerator.GetNext());
        return Create(colorKey, ChartDirection.Vertical, settings, SeriesStructure.Empty);
    }

    /// <summary>
    /// Creates a horizontal line chart configuration with default settings
    /// </summary>
    /// <param name="colorKey">The color to use for all the lines</param>
    /// <param name="valueAxisKeyGenerator">Generator for the value axis</param>
    /// <returns>The new configuration</returns>
    public static LinePlotDefinition CreateWithConfidence(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        // Identical to CreateHorizontal except that useConfidence is true. ApplyLine stores this
        // under ATTRIBUTE_LINE_CONFIDENCE on the plot annotation.
        ValueAxisSettings settings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleHorizontal.WithKey(valueAxisKeyGenerator.GetNext());
        return Create(colorKey, ChartDirection.Horizontal, settings, SeriesStructure.EmptyRow, useConfidence: true);
    }

    /// <summary>
    /// All four public factories meet here, differing only in direction, axis preset, series
    /// structure and the two flags.
    /// </summary>
    private static LinePlotDefinition Create(
        IColorSchemePointer colorKey,
        ChartDirection chartDirection,
        ValueAxisSettings valueAxisSettings,
        SeriesStructure series,
        bool indexed = false,
        bool useConfidence = false)
    {
        // The defaults are an empty key, thickness 1, no markers, marker size 4, and an automatic
        // marker colour pointing at the theme's first accent base colour. They also include
        // exactly one value axis, no auxiliaries, the inherited margin of 4, a Center category
        // distribution with Center and Extended allowed, and smooth lines off. The style stack has
        // three label placements: Default series labels outside, Full series labels at the far
        // outside, and auxiliary labels at their default.
        return new LinePlotDefinition(
            PlotDefinitionKey.Empty,
            colorKey,
            1,
            MarkerKind.None,
            c_markerSizeDefault,
            ModableValue<IColorPointer>.Automatic(new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.BaseColor)),
            [valueAxisSettings],
            series,
            ImmutableArray<IModifierAuxiliary>.Empty,
            ImmutableArray<IAuxiliaryShape>.Empty,
            s_defaultMargin,
            StaticPlotStyle.Empty.WithLabelPlacement(StaticCustomizationStack<ILabelPlacement>.Empty
                .Push(StaticCustomization.Create<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                    LabelPlacementOutside.Instance))
                .Push(StaticCustomization.Create<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
                    LabelPlacementSeriesOutside.Far))
                .Push(StaticCustomization.Create<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))),
            chartDirection, CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center | PointDistribution.Extended),
            false, indexed, useConfidence);
    }

    /// <summary>
    /// These explicit interface members forward to the public With methods. Callers holding the
    /// interface get the interface type back, while direct callers get a LinePlotDefinition without
    /// casting.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        return WithAuxiliaries(auxiliaries);
    }

    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        return WithAuxiliaryShapes(auxiliaryShapes);
    }

    /// <summary>
    /// Forwards to WithCategoryAxis, so a null argument throws from the constructor here as well.
    /// </summary>
    IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxisSettings)
    {
        return WithCategoryAxis(categoryAxisSettings);
    }

    IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey)
    {
        return WithColorKey(colorKey);
    }

    IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key)
    {
        return WithKey(key);
    }

    IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series)
    {
        return WithSeries(series);
    }

    /// <summary>
    /// Forwards to WithStyle, so a null style throws from the constructor.
    /// </summary>
    IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style)
    {
        return WithStyle(style);
    }

    /// <summary>
    /// Forwards to WithUseSmoothLines, whose value ApplyLine stores under
    /// ATTRIBUTE_LINE_SMOOTHLINES.
    /// </summary>
    ILinePlotDefinition ILinePlotDefinition.WithUseSmoothLines(bool useSmoothLines)
    {
        return WithUseSmoothLines(useSmoothLines);
    }

    IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
    {
        return WithValueAxisSettings(valueAxisSettings);
    }

    /// <summary>
    /// Reorders its arguments for ApplyLine, which takes injectionMode before plot. All work,
    /// including the early return for a plot with no series, happens there.
    /// </summary>
    public ISyntaxPackage ApplyPlot(ISyntaxPackage package, PlotDefinitionProducer producer, ISyntaxNodeSelector nodeSelector, PlotGenerationModule.GeneratedPlot plot, InjectionMode injectionMode, PlotConfiguration plotConfiguration)
    {
        return ApplyLine(package, producer, nodeSelector, injectionMode, plot, plotConfiguration);
    }

    /// <summary>
    /// Builds one producer from Key and the owner and passes that same instance to both steps. The
    /// producer selectors in ApplyLegacyStyles therefore refer to the same producer the standard
    /// injection receives.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
    {
        PlotDefinitionProducer producer = new(Key, owner);
        package = ApplyLegacyStyles(package, producer);
        package = PlotGenerationModule.InjectStandardPlot(package, this, plotConfiguration, producer, nodeSelector);
        return package;
    }

    /// <summary>
    /// Compares each of the 17 stored values. Value-like members use ==, IModable and sequence
    /// members use IsDataEqual or IsSequenceDataEqual, and ColorKey and Style use their own Equals.
    /// LineThickness is compared exactly, with no tolerance, so 1.0 and 1.0000001 are unequal.
    /// </summary>
    public bool Equals(LinePlotDefinition? other)
    {
        if (ReferenceEquals(this, other)) {
            return true;
        }

        if (other is null) {
            return false;
        }

        return Key == other.Key && LineThickness.Equals(other.LineThickness) && MarkerKind == other.MarkerKind &&
               MarkerSize == other.MarkerSize && MarkerColor.IsDataEqual(other.MarkerColor) && ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings) &&
               Series.IsDataEqual(other.Series) && ColorKey.Equals(other.ColorKey) && Margin.IsDataEqual(other.Margin) && Style.Equals(other.Style) &&
               ChartDirection == other.ChartDirection && CategoryAxis.IsDataEqual(other.CategoryAxis)
               && UseSmoothLines == other.UseSmoothLines && UseConfidence == other.UseConfidence && Auxiliaries.IsSequenceDataEqual(other.Auxiliaries) &&
               AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes) && IndexValue == other.IndexValue;
    }

    /// <summary>
    /// Only another LinePlotDefinition can be equal. Any other object, or null, returns false.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is LinePlotDefinition other && Equals(other);
    }

    /// <summary>
    /// Reports gridline support for both flags as true, independent of the stored axes.
    /// </summary>
    public PlotDefinitionGridlineSupport GetGridlineSupport() => new(true, true);

    /// <summary>
    /// Equals requires equal keys, so hashing only Key keeps the hash contract. However, all
    /// definitions from Create share PlotDefinitionKey.Empty and therefore the same hash until
    /// WithKey assigns a key.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Key);
    }

    /// <summary>
    /// Returns LinePlot for any series settings, so every series of this definition is drawn as a
    /// line.
    /// </summary>
    public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
    {
        return PlotKind.LinePlot;
    }

    /// <summary>
    /// A lazy iterator that yields at most one key, only when ColorKey is a resource-backed scheme
    /// pointer. Other pointer kinds yield nothing.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        if (ColorKey is IResourceColorSchemePointer resource) {
            yield return resource.Key;
        }
    }

    /// <summary>
    /// Yields Default and then Full, the two series label types that Create gives placements for.
    /// </summary>
    public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
    {
        yield return SeriesLabelType.Default;
        yield return SeriesLabelType.Full;
    }

    /// <summary>
    /// Same result as Equals for another LinePlotDefinition, and false for any other plot
    /// definition type.
    /// </summary>
    public bool IsDataEqual(IPlotDefinition other)
    {
        return other is LinePlotDefinition plot && Equals(plot);
    }

    /// <summary>
    /// Each With method copies the other 16 values and swaps one, so the result runs the full
    /// constructor validation. For example,
    /// WithValueAxisSettings(ImmutableArray&lt;ValueAxisSettings&gt;.Empty) throws, just as direct
    /// construction would.
    /// </summary>
    public LinePlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series,
            auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    public LinePlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series,
            Auxiliaries, auxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// A null category axis throws ArgumentNullException from the constructor instead of producing
    /// an instance.
    /// </summary>
    public LinePlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series, Auxiliaries,
            AuxiliaryShapes, Margin, Style, ChartDirection, categoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// A null colour key throws from the constructor. GetResourceKeys reflects the new key only if
    /// it is a resource-backed pointer.
    /// </summary>
    public LinePlotDefinition WithColorKey(IColorSchemePointer colorKey)
    {
        return new LinePlotDefinition(Key, colorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series, Auxiliaries,
            AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// Changes the identity used by GetHashCode and by the producer that Apply builds, so node
    /// selection follows the new key.
    /// </summary>
    public LinePlotDefinition WithKey(PlotDefinitionKey key)
    {
        return new LinePlotDefinition(key, ColorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes,
            Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// Validated like construction. For example, 2.5 is kept, while -1, NaN or PositiveInfinity
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public LinePlotDefinition WithLineThickness(double lineThickness)
    {
        return new LinePlotDefinition(Key, ColorKey, lineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes,
            Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// Only a Manual margin is written to the plot node by ApplyLine. An Automatic or Inherit
    /// margin stored here has no effect there.
    /// </summary>
    public LinePlotDefinition WithMargin(ModableValue<Thickness> margin)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, margin,
            Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// ApplyLegacyStyles reads the mode. Automatic binds the marker fill to the series fill, Manual
    /// writes the pointer's colour, and other modes write no fill.
    /// </summary>
    public LinePlotDefinition WithMarkerColor(ModableValue<IColorPointer> markerColor)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, MarkerSize, markerColor, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes,
            Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    public LinePlotDefinition WithMarkerKind(MarkerKind markerKind)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, markerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin,
            Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// ApplyLegacyStyles writes this size as both width and height, so markers are square. For
    /// example, 6 gives 6 by 6 markers.
    /// </summary>
    public LinePlotDefinition WithMarkerSize(uint markerSize)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, markerSize, MarkerColor, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin,
            Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    public LinePlotDefinition WithSeries(SeriesStructure series)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Margin,
            Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// A null style throws from the constructor. The style also decides label placements, so
    /// replacing it drops the defaults that Create pushed.
    /// </summary>
    public LinePlotDefinition WithStyle(StaticPlotStyle style)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes,
            Margin, style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    public LinePlotDefinition WithUseSmoothLines(bool useSmoothLines)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes,
            Margin, Style, ChartDirection, CategoryAxis, useSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// An empty array throws, because the constructor requires at least one value axis.
    /// </summary>
    public LinePlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
    {
        return new LinePlotDefinition(Key, ColorKey, LineThickness, MarkerKind, MarkerSize, MarkerColor, valueAxisSettings, Series, Auxiliaries,
            AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, IndexValue, UseConfidence);
    }

    /// <summary>
    /// Applies marker colour, line thickness, marker kind and marker size as properties. Marker
    /// settings go to marker-graphics nodes of this producer, and thickness goes to series nodes of
    /// this producer.
    /// </summary>
    private ISyntaxPackage ApplyLegacyStyles(ISyntaxPackage package, PlotDefinitionProducer plotOwner)
    {
        // Both selectors require the annotation type and this producer. Nodes from other plots
        // with the same annotation types are not touched.
        ISyntaxNodeSelector seriesTarget = new AllSelector(new AnnotationTypeSelector<PlotMarkerGraphicsAnnotation>(), new ProducerSelector(plotOwner));
        ISyntaxNodeSelector lineTarget = new AllSelector(new AnnotationTypeSelector<PlotSeriesAnnotation>(), new ProducerSelector(plotOwner));

        // Modes other than Automatic and Manual match no case, so no fill property is set for
        // markers.
        switch (MarkerColor.Mode) {
            case SettingMode.Automatic:
                // In Automatic mode the marker fill is bound through a relative path to the
                // sibling series-graphics node's fill, not set to a fixed colour.
                PropertyValueBindingRelativePath<global::Grunt.Chromatics.Color, FillProperty> value =
                    PropertyValueBinding.RelativePath<global::Grunt.Chromatics.Color, FillProperty>(new SiblingRelativeNodePath<PlotSeriesGraphicsAnnotation>());
                package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(value, seriesTarget);
                break;
            case SettingMode.Manual:
                // In Manual mode the pointer is wrapped as a static-formatting value. The
                // notification trace carries the message reported when the pointer's colour cannot
                // be resolved.
                ColorPropertyValue manualColor = new(MarkerColor.Value, PropertyOrigin.StaticFormatting);
                package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(manualColor, seriesTarget,
                    new NotificationTrace(plotOwner, "Could not resolve the color"));
                break;
        }

        package = package.SetProperty<LineThicknessProperty, double>(LineThickness, lineTarget, PropertyOrigin.StaticFormatting)
            .SetProperty<MarkerKindProperty, MarkerKind>(MarkerKind, seriesTarget, PropertyOrigin.StaticFormatting)
            .SetProperty<WidthProperty, ModableLength>(ModableLength.Absolute(MarkerSize), seriesTarget, PropertyOrigin.StaticFormatting)
            .SetProperty<HeightProperty, ModableLength>(ModableLength.Absolute(MarkerSize), seriesTarget, PropertyOrigin.StaticFormatting);

        // The chained SetProperty calls each return a new package, so only the final result,
        // assigned above, carries all four properties.
        return package;
    }

    /// <summary>
    /// A plot without generated series returns the package unchanged. In that case no root node is
    /// added, and no margin or index property is set.
    /// </summary>
    private ISyntaxPackage ApplyLine(ISyntaxPackage package, PlotDefinitionProducer owner, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode,
        PlotGenerationModule.GeneratedPlot plot, PlotConfiguration plotConfiguration)
    {
        if (plot.Series.IsEmpty) {
            return package;
        }

        // The two booleans travel as attributes on the plot annotation under the public attribute
        // constants, so code reading the annotation can look them up by those names.
        ImmutableDictionary<string, object>.Builder attributes = ImmutableDictionary.CreateBuilder<string, object>();
        attributes.Add(ATTRIBUTE_LINE_SMOOTHLINES, UseSmoothLines);
        attributes.Add(ATTRIBUTE_LINE_CONFIDENCE, UseConfidence);

        // Uses the Normal axis type as the default when building the value-axis configuration. Its
        // ValueAxisKey later narrows the series-annotation selector.
        ValueAxisConfiguration valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, defaultAxisType, false);

        PlotSyntaxAnnotation plotMetaData = new(owner, PlotKind.LinePlot, ChartDirection, valueAxisConfiguration, attributes.ToImmutableDictionary(),
            plotConfiguration);
        // The root node is injected at nodeSelector with the caller's injection mode. Everything
        // after this step targets that exact node, or nodes related to it.
        SyntaxNode rootPlotNode = new(plotMetaData);
        package = package.InjectNode(rootPlotNode, nodeSelector, injectionMode);

        ExactNodeSelector plotNodeSelector = new(rootPlotNode);
        package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);

        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner, plotMetaData, plotNodeSelector, Style);

        // ArrayPool may return arrays longer than requested, so every later use is limited to
        // spans of plot.Series.Length.
        SyntaxNode[] seriesContentNodes = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
        SyntaxNode[] seriesAnnotationNodes = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);

        // The finally block clears and returns both rented arrays even when node creation or
        // injection throws.
        try {
            for (int i = 0; i < plot.Series.Length; i++) {
                PlotGenerationModule.GeneratedSeries resultSeries = plot.Series[i];
                // CreateLineSeriesNode receives the package by reference and may replace it, so
                // package must be the current value on each iteration.
                seriesContentNodes[i] = PlotDefinitionResources.CreateLineSeriesNode(owner, ref package, resultSeries);
                seriesAnnotationNodes[i] = PlotDefinitionResources.CreateFullSeriesNode(owner, resultSeries);
            }

            // Full-series annotation nodes are appended wherever this selector matches: plot key,
            // LinePlot kind and value-axis key. They are not appended under the root node.
            PlotCrossSelector seriesNodeSelector =
                new(owner.PlotDefinitionKey, plotMetaData.PlotKind, valueAxisConfiguration.ValueAxisKey);

            package = package.InjectNodes(seriesContentNodes.AsSpan(0, plot.Series.Length), plotNodeSelector, InjectionMode.Append);
            package = package.InjectNodes(seriesAnnotationNodes.AsSpan(0, plot.Series.Length), seriesNodeSelector, InjectionMode.Append);
        }
        finally {
            // Clearing the used slots stops the shared pool from holding references to nodes after
            // the arrays are returned.
            seriesContentNodes.AsSpan(0, plot.Series.Length).Clear();
            seriesAnnotationNodes.AsSpan(0, plot.Series.Length).Clear();
            ArrayPool<SyntaxNode>.Shared.Return(seriesContentNodes);
            ArrayPool<SyntaxNode>.Shared.Return(seriesAnnotationNodes);
        }

        // Only a Manual margin is written, with Modifier origin, so the Inherit default from
        // Create leaves the plot node's margin alone.
        if (Margin.Mode == SettingMode.Manual) {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.Modifier);
        }

        // For an indexed plot, every series annotation that is a child of the root plot node gets
        // an IndexedSeriesPropertyValue as its data property.
        if (IndexValue) {
            package = package.SetProperty<DataProperty, Text>(new IndexedSeriesPropertyValue(100), new AllSelector(
                new AnnotationTypeSelector<IPlotSeriesAnnotation>(),
                new ChildOfSelector(plotNodeSelector)));
        }

        return package;
    }

    /// <summary>
    /// Reads and writes LinePlotDefinition through numbered slots. Configure sets the slot layout,
    /// and Migrate derives missing newer slots from older stored ones.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<LinePlotDefinition>
    {
        /// <summary>
        /// Builds a style from the older separate settings for axes, labels, line colour and
        /// category axis. Each stack is filled by pushes, so later entries come after earlier ones.
        /// </summary>
        private static StaticPlotStyle GetInitialStaticPlotStyle(ImmutableArray<ValueAxisSettings> valueAxisSettings,
            Maybe<LinePlotLabelSettingContainer> labelSettings, Maybe<ModableValue<IColorPointer>> lineColor, ICategoryAxisSettings categoryAxisSettings)
        {
            StaticCustomizationStack<ILabelPlacement> labelEnabled = StaticCustomizationStack<ILabelPlacement>.Empty;
            StaticCustomizationStack<double> strokeProminence = StaticCustomizationStack<double>.Empty;
            StaticCustomizationStack<IColorPointer> strokeColor = StaticCustomizationStack<IColorPointer>.Empty;
            StaticCustomizationStack<IFontColorValue> fontColor = StaticCustomizationStack<IFontColorValue>.Empty;

            // Hidden axes contribute nothing. Each visible axis adds a prominence of 0.1, and also
            // a label placement of All if it shows major labels, or Endpoints if not.
            foreach (ValueAxisSettings axisSettings in valueAxisSettings) {
                if (!axisSettings.ShowAxis) {
                    continue;
                }

                strokeProminence = strokeProminence.Push(new StaticCustomization<double>(
                    new SingleValueAxisCustomizationTarget(axisSettings.Key), 0.1));

                if (axisSettings.ShowMajorLabels) {
                    labelEnabled = labelEnabled.Push(new StaticCustomization<ILabelPlacement>(
                        new ValueAxisLabelCustomizationTarget(axisSettings.Key), AxisLabelPlacementOutside.All));
                }
                else {
                    labelEnabled = labelEnabled.Push(new StaticCustomization<ILabelPlacement>(
                        new ValueAxisLabelCustomizationTarget(axisSettings.Key), AxisLabelPlacementOutside.Endpoints));
                }

                // The gridline target takes no axis key, so each visible axis with gridlines
                // pushes another 0.1 entry for the same shared target. For example, two such axes
                // push it twice.
                if (axisSettings.ShowGridlines) {
                    strokeProminence = strokeProminence.Push(new StaticCustomization<double>(
                        new ValueAxisGridlinesCustomizationTarget(), 0.1));
                }
            }

            // A stored label setting becomes the placement for Default series labels. If it is
            // absent, no series label placement is pushed.
            if (labelSettings.HasValue) {
                labelEnabled = labelEnabled.Push(new StaticCustomization<ILabelPlacement>(
                    new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                    labelSettings.Value.Label));
            }

            // Only a Manual line colour becomes a stroke colour for all series. An Automatic one
            // leaves the stack empty.
            if (lineColor.HasValue && lineColor.Value.Mode == SettingMode.Manual) {
                strokeColor = strokeColor.Push(new StaticCustomization<IColorPointer>(
                    new AllSeriesCustomizationTarget(), lineColor.Value.Value));
            }

            // Only the concrete CategoryAxisSettings type is read. Any other implementation adds
            // no category-axis entries.
            if (categoryAxisSettings is CategoryAxisSettings categoryAxis) {
                if (!categoryAxis.ShowAxis) {
                    strokeProminence = strokeProminence.Push(new StaticCustomization<double>(
                        new CategoryAxisCustomizationTarget(), 0));
                }

                if (categoryAxis.ShowLabels) {
                    labelEnabled = labelEnabled.Push(new StaticCustomization<ILabelPlacement>(
                        new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All));
                }

                if (categoryAxis.LabelColor.Mode == SettingMode.Manual) {
                    fontColor = fontColor.Push(new StaticCustomization<IFontColorValue>(new CategoryAxisCustomizationTarget(),
                        new ActualFontColorValue(categoryAxis.LabelColor.Value)));
                }

                // LinkToLabel reuses the label colour for the axis line only when that colour is
                // Manual. Otherwise, as with the other modes, no line colour is pushed.
                switch (categoryAxis.LineColor.Mode) {
                    case LinkedColorMode.Manual:
                        strokeColor = strokeColor.Push(new StaticCustomization<IColorPointer>(
                            new CategoryAxisCustomizationTarget(), categoryAxis.LineColor.Value));
                        break;
                    case LinkedColorMode.LinkToLabel:
                        if (categoryAxis.LabelColor.Mode == SettingMode.Manual) {
                            strokeColor = strokeColor.Push(new StaticCustomization<IColorPointer>(
                                new CategoryAxisCustomizationTarget(), categoryAxis.LabelColor.Value));
                        }
                        break;
                }
            }

            (labelEnabled, StaticCustomizationStack<bool> visibility) = StaticPlotStyleMigrator.MigrateLabelPlacement(labelEnabled);

            // The label placement stack returned by MigrateLabelPlacement is used together with
            // its visibility stack. The collected stroke colours become the fill colour stack, and
            // the prominences become the line-thickness stack.
            StaticPlotStyle style = StaticPlotStyle.Empty.WithLabelPlacement(labelEnabled)
                .WithVisibility(visibility)
                .WithFillColor(strokeColor)
                .WithLineThickness(strokeProminence);
            style = style.WithFontColor(fontColor);
            return style;
        }

        /// <summary>
        /// Slot numbers identify stored values, so an existing number must keep its meaning. Slots
        /// registered with RegisterMigration (2, 3, 5, 6, 9, 12, 13, 17) have no property here and
        /// are only read in Migrate.
        /// </summary>
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<MarkerKind>(0, nameof(MarkerKind));
            RegisterMember<uint>(1, nameof(MarkerSize));
            RegisterMigration<global::Grunt.Chromatics.Color>(2);
            RegisterMigration<ValueAxisSettings>(3);
            RegisterMember<SeriesStructure>(4, nameof(Series));
            RegisterMigration<MigrationTypes.ILegacyChartColorKey>(5);
            RegisterMigration<Thickness>(6);
            RegisterMember<PlotDefinitionKey>(7, nameof(Key));
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(8, nameof(Auxiliaries));
            RegisterMigration<LinePlotLabelSettingContainer>(9);
            RegisterMember<ModableValue<Thickness>>(10, nameof(Margin));
            RegisterMember<ChartDirection>(11, nameof(ChartDirection));
            RegisterMigration<ModableValue<global::Grunt.Chromatics.Color>>(12);
            RegisterMigration<ModableValue<global::Grunt.Chromatics.Color>>(13);
            RegisterMember<double>(14, nameof(LineThickness));
            RegisterMember<ImmutableArray<ValueAxisSettings>>(15, nameof(ValueAxisSettings));
            RegisterMember<ICategoryAxisSettings>(16, nameof(CategoryAxis));
            RegisterMigration<StaticPlotStyle>(17);
            RegisterMember<bool>(18, nameof(UseSmoothLines));
            RegisterMember<ModableValue<IColorPointer>>(19, nameof(MarkerColor));
            RegisterMember<IColorSchemePointer>(20, nameof(ColorKey));
            RegisterMember<bool>(21, nameof(IndexValue));
            RegisterMember<StaticPlotStyle>(22, nameof(Style));
            RegisterMember<bool>(23, nameof(UseConfidence));
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(24, nameof(AuxiliaryShapes));
        }

        /// <summary>
        /// Order matters. Slots 15, 16 and 12 are filled before slot 17 is built from them, 17
        /// before 22 is derived from it, 13 before 19 reads it, and 8 and 22 before the
        /// auxiliary-shape step.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // Older data without auxiliaries gets an empty array, which the auxiliary-shape
            // migration at the end reads as slot 8.
            message.SetMigrationDefaultValue(8, ImmutableArray<IModifierAuxiliary>.Empty);
            // Matches the category axis that Create uses, so migrated and newly created
            // definitions start alike.
            message.SetMigrationDefaultValue(16, CategoryAxisSettings.Create(PointDistribution.Center,
                PointDistribution.Center | PointDistribution.Extended));
            // New field
            const uint margin = 10;
            // Migrateable fields
            const uint oldMargin = 6;
            // For example, a stored old Thickness of 8 becomes Manual(8), which ApplyLine then
            // writes. With neither slot stored, the Inherit default of 4 is used.
            if (!message.IsExplicitlySet(margin)) {
                ModableValue<Thickness> newMargin = message.IsExplicitlySet(oldMargin)
                    ? ModableValue<Thickness>.Manual(message.GetMemberValue<Thickness>(oldMargin))
                    : s_defaultMargin;
                message.OverwriteValue(margin, newMargin);
            }

            // New field
            const uint direction = 11;
            // Migrateable fields
            const uint oldSeries = 4;
            // Direction follows the stored series structure: a column direction gives Vertical,
            // and anything else, or no stored series, gives Horizontal.
            if (!message.IsExplicitlySet(direction)) {
                ChartDirection newValue = ChartDirection.Horizontal;
                if (message.IsExplicitlySet(oldSeries)) {
                    newValue = message.GetMemberValue<SeriesStructure>(oldSeries).Direction == DimensionDirection.Column
                        ? ChartDirection.Vertical
                        : ChartDirection.Horizontal;
                }
                message.OverwriteValue(direction, newValue);
            }
            
            // A default line colour in slot 12, used only when no value was stored there. Slot 17
            // is later built from it.
            message.SetMigrationDefaultValue(12, ModableValue<global::Grunt.Chromatics.Color>.Automatic(global::Grunt.Chromatics.Color.FromRgb(70, 70, 70)));

            // Migrateable fields
            const uint oldDataColor = 2;
            // New field
            const uint newLineColor = 13;
            // An old data colour becomes a Manual base colour in slot 13, unless slot 13 was
            // stored explicitly.
            if (message.IsExplicitlySet(oldDataColor) && !message.IsExplicitlySet(newLineColor)) {
                global::Grunt.Chromatics.Color dataColor = message.GetMemberValue<global::Grunt.Chromatics.Color>(oldDataColor);
                message.OverwriteValue(newLineColor, ModableValue<global::Grunt.Chromatics.Color>.Manual(dataColor));
            }

            // Default thickness 1, the same value Create uses.
            message.SetMigrationDefaultValue(14, 1d);

            // Migrateable fields
            const uint oldPrimaryValueAxis = 3;
            // New field
            const uint valueAxisSettings = 15;
            // The single old primary axis becomes a one-element array, which satisfies the
            // constructor's at-least-one-axis rule.
            if (message.IsExplicitlySet(oldPrimaryValueAxis) && !message.IsExplicitlySet(valueAxisSettings)) {
                ValueAxisSettings primaryValueAxis = message.GetMemberValue<ValueAxisSettings>(oldPrimaryValueAxis);
                message.OverwriteValue(valueAxisSettings, ImmutableArray.Create(primaryValueAxis));
            }

            // New field
            const uint staticStyle = 17;
            // Migrateable fields
            const uint labelSettings = 9;
            const uint lineColor = 12;
            // Built from slots 15, 9, 12 and 16, which the steps above have filled or defaulted.
            // The label settings and line colour are read as optional values.
            if (!message.IsExplicitlySet(staticStyle)) {
                StaticPlotStyle initialStaticPlotStyle = GetInitialStaticPlotStyle(message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(valueAxisSettings),
                    message.GetMemberValueMaybe<LinePlotLabelSettingContainer>(labelSettings),
                    ColorPointerMigrator.Migrate(message.GetMemberValueMaybe<ModableValue<global::Grunt.Chromatics.Color>>(lineColor)),
                    message.GetMemberValue<ICategoryAxisSettings>(16));
                message.OverwriteValue(staticStyle, initialStaticPlotStyle);
            }

            message.SetMigrationDefaultValue(18, false);

            // New field
            const uint markerColor = 19;
            // Migrateable fields
            const uint oldBaseColor = 13;
            // Slot 19 is derived from slot 13. When neither is explicitly set, migration fails
            // with InvalidOperationException instead of guessing a colour.
            if (!message.IsExplicitlySet(markerColor)) {
                if (!message.IsExplicitlySet(oldBaseColor)) {
                    throw new InvalidOperationException("Cannot migrate without required old field");
                }
                ModableValue<IColorPointer> newBaseColor = ColorPointerMigrator.Migrate(message.GetMemberValue<ModableValue<global::Grunt.Chromatics.Color>>(oldBaseColor));
                message.OverwriteValue(markerColor, newBaseColor);
            }

            const uint oldColorKey = 5;
            const uint colorKey = 20;
            // Converts the legacy colour key in slot 5 into the scheme pointer stored in slot 20.
            ColorSchemePointerMigrator.Migrate<MigrationTypes.ILegacyChartColorKey, IColorSchemePointer>(message, oldColorKey, colorKey);

            message.SetMigrationDefaultValue(21, false);

            // New field
            const uint fullLabel = 22;
            // Slot 22, the current Style, is derived from slot 17 adjusted for full series labels.
            // This is why slot 17 must be filled first.
            if (!message.IsExplicitlySet(fullLabel)) {
                StaticPlotStyle legacy = message.GetMemberValue<StaticPlotStyle>(staticStyle);
                legacy = StaticPlotStyleMigrator.MigrateToSupportFullSeriesLabels(legacy);
                message.OverwriteValue(fullLabel, legacy);
            }

            message.SetMigrationDefaultValue(23, false);

            const uint auxShapes = 24;
            const uint auxLabelsPlacement = 22;
            // Reads auxiliaries from slot 8, writes auxiliary shapes to slot 24, and passes slot
            // 22 for auxiliary label placement. The message is passed by reference, so the
            // migrator may replace it.
            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(8, auxShapes, new uint?(auxLabelsPlacement), ref message);
        }
    }

    /// <summary>
    /// Keys for the boolean attributes that ApplyLine adds to the plot annotation.
    /// </summary>
    public const string ATTRIBUTE_LINE_CONFIDENCE = "Attribute_Confidence";
    public const string ATTRIBUTE_LINE_SMOOTHLINES = "Attribute_Smooth_Line";
    /// <summary>
    /// Used both by DefaultAxisType and when ApplyLine builds the value-axis configuration.
    /// </summary>
    private const AxisType defaultAxisType = AxisType.Normal;
    private const PointDistribution defaultPointDistribution = PointDistribution.Center;
    private const PointDistribution c_availablePointDistributions = PointDistribution.Center | PointDistribution.Extended;
    private const MarkerKind c_markerKindDefault = MarkerKind.None;
    /// <summary>
    /// The marker size that Create uses, giving 4 by 4 markers once ApplyLegacyStyles writes width
    /// and height.
    /// </summary>
    private const uint c_markerSizeDefault = 4;
}
