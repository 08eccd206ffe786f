/*
 * Describes an immutable stacked bar plot and writes it into an ISyntaxPackage as syntax nodes
 * plus the properties that target them. Apply is the entry point. It injects one stacked plot
 * node, gives it a z-order, and then hangs total labels, auxiliaries, the value axis, one node per
 * visible series and the category axis off that node. Every With method rebuilds the whole object
 * through the constructor, so the rule of exactly one value axis is checked again on each change.
 * The nested Serializer maps members to numeric ids, and its Migrate step turns the older ids 0,
 * 2, 4, 6 and 7 into the current members.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Diagnostics;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Instances never change after construction: each setting is a get-only property set once in the
/// constructor, and each change goes through a With method that returns a new instance.
/// </summary>
public sealed class StackedBarPlotDefinition :
    IPlotDefinition,
    IDataEquatable<IPlotDefinition>,
    IResourceDependant,
    IModifiableObject,
    IPlotDefinitionWithCategoryAxis,
    IBorderedPlotDefinition,
    ILabelPlotDefinition,
    ITotalLabelPlotDefinition,
    IEquatable<StackedBarPlotDefinition>
{
    #region Constants

    private const PointDistribution c_availablePointDistributions = PointDistribution.Center;
    private const AxisType c_defaultAxisType = AxisType.Normal;
    /// <summary>
    /// Zero border thickness, used both by CreateDefault and as the fallback in Migrate when older
    /// data carries no border setting at all.
    /// </summary>
    private const double c_defaultBorderThickness = 0.0;
    private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

    #endregion

    #region Static

    /// <summary>
    /// Template axis settings; CreateDefault stamps a fresh key onto it, so default instances never
    /// share a value axis key.
    /// </summary>
    private static readonly ValueAxisSettings s_defaultAxisSettings;
    private static readonly ColorPointer s_defaultBorderColor;
    /// <summary>
    /// Default margin of 4 held in inherit mode. Apply writes a margin property only when the mode
    /// is Manual, so this default adds none of its own; Migrate also falls back to it when no
    /// margin was stored.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin;

    /// <summary>
    /// Fills the static defaults once, before CreateDefault or Migrate can read them.
    /// </summary>
    static StackedBarPlotDefinition()
    {
        s_defaultBorderColor = ColorPointer.FromColor( Colors.Black );
        s_defaultMargin = ModableValue<Thickness>.Inherit( (Thickness)4 );
        s_defaultAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleVertical;
    }

    /// <summary>
    /// Builds a starting plot with an empty key, no series, no label placements, zero border,
    /// height 20 in automatic mode and a centered category axis at the origin. The single-element
    /// axis array is what lets it pass the constructor's one-axis check.
    /// </summary>
    public static StackedBarPlotDefinition CreateDefault( IColorSchemePointer colorKey,
                                                          IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator )
    {
        // Each call takes the next key from the generator, so two default plots created from the
        // same generator get distinct value axis keys.
        var valueAxisSettings = s_defaultAxisSettings.WithKey( valueAxisKeyGenerator.GetNext() );

        return new StackedBarPlotDefinition( PlotDefinitionKey.Empty,
                                             colorKey,
                                             s_defaultBorderColor,
                                             c_defaultBorderThickness,
                                             s_labelPlacementDefault,
                                             ImmutableArray.Create( valueAxisSettings ),
                                             SeriesStructure.Empty,
                                             ImmutableArray<IModifierAuxiliary>.Empty,
                                             ImmutableArray<IAuxiliaryShape>.Empty,
                                             ModableValue<double, SizeSettingMode>.Create( 20, SizeSettingMode.Automatic ),
                                             s_defaultMargin,
                                             CategoryAxisSettings.Create( PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo ) );
    }

    #endregion

    /// <summary>
    /// Stores the arguments as given, without null checks. The only validation is the value axis
    /// count, so every With method and CreateDefault rely on passing exactly one axis.
    /// </summary>
    public StackedBarPlotDefinition( PlotDefinitionKey key,
                                     IColorSchemePointer colorKey,
                                     IColorPointer borderColor,
                                     double borderThickness,
                                     StackedBarLabelSettingsContainer labelSetting,
                                     ImmutableArray<ValueAxisSettings> valueAxisSettings,
                                     SeriesStructure series,
                                     ImmutableArray<IModifierAuxiliary> auxiliaries,
                                     ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
                                     ModableValue<double, SizeSettingMode> height,
                                     ModableValue<Thickness> margin,
                                     ICategoryAxisSettings categoryAxis )
    {
        // Apply reads ValueAxisSettings[0] without a bounds check, so this throw is what keeps
        // that read valid; an empty array or one with two entries both fail here with
        // ArgumentException.
        if ( valueAxisSettings.Length != 1 )
            throw new ArgumentException( "Only one value axis supported for now" );

        ColorKey = colorKey;
        BorderColor = borderColor;
        BorderThickness = borderThickness;
        LabelSettings = labelSetting;
        ValueAxisSettings = valueAxisSettings;
        Series = series;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        Height = height;
        Margin = margin;
        CategoryAxis = categoryAxis;
        Key = key;
    }

    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
    /// <summary>
    /// Fixed capabilities for this plot kind: only centered points, a normal axis type and a
    /// vertical direction, whatever the stored settings hold.
    /// </summary>
    public PointDistribution AvailablePointDistributions => PointDistribution.Center;
    public IColorPointer BorderColor { get; }
    public double BorderThickness { get; }
    public ICategoryAxisSettings CategoryAxis { get; }
    /// <summary>
    /// Apply passes this fixed direction both to the stacked plot annotation and to the category
    /// axis nodes, so those two parts stay in line.
    /// </summary>
    public ChartDirection ChartDirection => ChartDirection.Vertical;
    public IColorSchemePointer ColorKey { get; }
    public AxisType DefaultAxisType => AxisType.Normal;
    public PointDistribution DefaultPointDistribution => PointDistribution.Center;
    public ModableValue<double, SizeSettingMode> Height { get; }
    public AbstractIcons Icon => AbstractIcons.Chart;
    public PlotDefinitionKey Key { get; }
    public StackedBarLabelSettingsContainer LabelSettings { get; }
    /// <summary>
    /// The generic label interface sees only the inside placement held in the container; the total
    /// label placement is exposed separately below.
    /// </summary>
    ILabelPlacement ILabelPlotDefinition.LabelPlacement => LabelSettings.InsideLabel;
    /// <summary>
    /// A static property rather than a field, so it is evaluated on each access; CreateDefault
    /// reads it to start with no labels at all.
    /// </summary>
    private static StackedBarLabelSettingsContainer s_labelPlacementDefault => StackedBarLabelSettingsContainer.NoLabels;

    /// <summary>
    /// Maps the total-label interface onto the container's TotalLabel entry, which
    /// CreateTotalLabels reads.
    /// </summary>
    ILabelPlacement ITotalLabelPlotDefinition.TotalLabelPlacement => LabelSettings.TotalLabel;
    public ModableValue<Thickness> Margin { get; }
    public SeriesStructure Series { get; }
    /// <summary>
    /// Always false, which matches the constructor accepting exactly one value axis.
    /// </summary>
    public bool SupportsMultipleAxis => false;
    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    /// <summary>
    /// Wraps a series graphics node and its label into one series node, arranged by the type of the
    /// inside label placement. The label node, a series label annotation over an empty text flow,
    /// is built first in every case, even the one where it is then discarded.
    /// </summary>
    private SyntaxNode CreateSeriesNodeCore( ISyntaxNodeProducer owner,
                                             PlotSeriesAnnotation seriesAnnotation,
                                             SyntaxNode graphicsNode )
    {
        var textFlowAnnotation = new TextFlowSyntaxAnnotation( owner, InheritDataPointer.Instance );
        var labelTextFlow = new SyntaxNode( textFlowAnnotation );
        var labelAnnotation = new SeriesLabelAnnotation( owner, InheritDataPointer.Instance, LabelSettings.InsideLabel, SeriesLabelType.Default );
        var labelNode = new SyntaxNode( labelAnnotation, labelTextFlow );

        switch ( LabelSettings.InsideLabel )
        {
            // Inside: the label becomes a child of the graphics node, and that extended graphics
            // node is the series node's only child.
            case LabelPlacementInside:
                graphicsNode = graphicsNode.WithChild( labelNode );

                return new SyntaxNode( seriesAnnotation, graphicsNode );
            // Outside: graphics and label become sibling children of the series node, graphics
            // first, so the label is not nested inside the bar.
            case LabelPlacementOutside:
                var div = seriesAnnotation;
                var nodes = new SyntaxNode[2] { graphicsNode, labelNode };

                return new SyntaxNode( div, nodes.ToImmutableList() );
            // None: the prepared label node is dropped and the series node holds the graphics node
            // alone.
            case LabelPlacementNone:
                return new SyntaxNode( seriesAnnotation, graphicsNode );
        }

        // Reached for any placement type other than the three matched above; the message names the
        // runtime type.
        throw new NotSupportedException( $"Label placement mode {LabelSettings.InsideLabel.GetType().Name} is not supported." );
    }

    /// <summary>
    /// Builds one series subtree and records its fill, border and height properties into the
    /// package, which is passed by ref. The node itself is returned to the caller, which injects
    /// it. Fill targets the whole series node, while border thickness, border color and height
    /// target only the graphics node.
    /// </summary>
    private SyntaxNode CreateSeriesNode( ref ISyntaxPackage package,
                                         ISyntaxNodeProducer owner,
                                         PlotSeriesAnnotation seriesAnnotation,
                                         ColorSchemeBrush colorKeyBrush,
                                         IColorPointer borderColor,
                                         double borderThickness )
    {
        // The graphics node is created before the label arrangement so that the selector below can
        // target it directly.
        var graphicsAnnotation = new PlotSeriesGraphicsAnnotation( owner );
        var graphicsNode = new SyntaxNode( graphicsAnnotation );
        // ExactNodeSelector ties each property to one specific node instead of matching by kind,
        // so properties of different series do not mix.
        var graphicsSelector = new ExactNodeSelector( graphicsNode );
        var seriesNode = CreateSeriesNodeCore( owner, seriesAnnotation, graphicsNode );
        var seriesSelector = new ExactNodeSelector( seriesNode );

        package = package.SetProperty<FillProperty, Color>( colorKeyBrush,
                                                            seriesSelector,
                                                            new NotificationTrace( owner, "Failed to get the color referenced" ) );

        package = package.SetProperty<BorderThicknessProperty, double>( borderThickness,
                                                                        graphicsSelector,
                                                                        PropertyOrigin.Modifier );

        // The border color pointer is wrapped with modifier origin; if the pointer cannot be
        // resolved, the notification trace reports it against the owner.
        var borderColorProperty = new ColorPropertyValue( borderColor,
                                                          PropertyOrigin.Modifier );

        package = package.SetProperty<BorderColorProperty, Color>( borderColorProperty,
                                                                   graphicsSelector,
                                                                   new NotificationTrace( owner, "Failed to get the color referenced" ) );


        // Height is written in Manual and Automatic modes and left out in Inherit mode; for
        // example the default of 20 in automatic mode produces a HeightProperty.
        if ( Height.Mode != SizeSettingMode.Inherit )
        {
            package = package.SetProperty<HeightProperty, ModableLength>( ModableLength.FromModableValue( Height ),
                                                                          graphicsSelector,
                                                                          PropertyOrigin.Modifier );
        }

        return seriesNode;
    }

    /// <summary>
    /// Appends one series subtree per visible series under the plot node, or a single placeholder
    /// when none are visible, and returns the updated package. Each series gets a brush whose index
    /// is its position among the visible series and whose count is the number of visible series.
    /// </summary>
    private ISyntaxPackage CreateSeriesNodes( ISyntaxPackage package,
                                              ISyntaxNodeProducer owner,
                                              ISyntaxNodeSelector plotNodeSelector )
    {
        // Materialised once so the count and the loop index both refer to the same filtered list.
        var visibleSeries = Series.VisibleSeries().ToArray();
        var seriesCount = visibleSeries.Length;

        // With no visible series a placeholder is still emitted, with SeriesKey.Empty, an
        // inherited data pointer and a brush of index 0 out of count 0, so the plot node still
        // receives a series child.
        if ( seriesCount == 0 )
        {
            var dataPointer = InheritDataPointer.Instance;
            var seriesAnnotation = new PlotSeriesAnnotation( SeriesKey.Empty, owner, dataPointer );
            var seriesNode = CreateSeriesNode( ref package,
                                               owner,
                                               seriesAnnotation,
                                               new ColorSchemeBrush( ColorKey, 0, seriesCount, PropertyOrigin.Modifier ),
                                               BorderColor,
                                               BorderThickness );

            return package.InjectNode( seriesNode,
                                       plotNodeSelector,
                                       InjectionMode.Append );
        }

        // A pooled array may be longer than requested, so every later use is limited to the first
        // seriesCount slots.
        var nodes = ArrayPool<SyntaxNode>.Shared.Rent( seriesCount );

        try
        {
            for ( var i = 0; i < seriesCount; i++ )
            {
                var series = visibleSeries[i];
                var dataKey = series.DataKey;
                var seriesKey = series.Key;
                // The direction comes from the series structure as a whole, so every series reads
                // its data along the same direction; only the data key differs between series.
                var direction = Series.Direction;
                var dataPointer = new PartialDataPointer( dataKey, direction );
                var seriesAnnotation = new PlotSeriesAnnotation( seriesKey, owner, dataPointer );

                // An automatic series uses the plot's scheme, while a manual one gets a one-color
                // scheme. For example, with three visible series where the second is set manually
                // to red, the brushes are (ColorKey, 0, 3), (red, 1, 3) and (ColorKey, 2, 3).
                var seriesColorKey = series.ColorPointer.Mode == SettingMode.Automatic
                    ? ColorKey
                    : new SingleColorSchemePointer( series.ColorPointer.Value );

                var seriesNode = CreateSeriesNode( ref package,
                                                   owner,
                                                   seriesAnnotation,
                                                   new ColorSchemeBrush( seriesColorKey, i, seriesCount, PropertyOrigin.Modifier ),
                                                   BorderColor,
                                                   BorderThickness );

                // Slot i keeps the same order as the visible series, and that order is the order
                // in which they are appended.
                nodes[i] = seriesNode;
            }

            // All series are injected in one call, appended after whatever the plot node already
            // holds, such as the total labels.
            return package.InjectNodes( nodes.AsSpan( 0, seriesCount ),
                                        plotNodeSelector,
                                        InjectionMode.Append );
        }
        finally
        {
            // The used slots are cleared by hand because Return is called with false, which does
            // not clear the array; without this the shared pool would keep the nodes alive. The
            // finally block also runs when CreateSeriesNode throws, for example on an unsupported
            // label placement.
            nodes.AsSpan( 0, seriesCount ).Clear();
            ArrayPool<SyntaxNode>.Shared.Return( nodes, false );
        }
    }

    /// <summary>
    /// Returns no nodes when total labels are off. Otherwise it returns two: a positive total bound
    /// to the maximum value and a negative total bound to the minimum value, both placed outside.
    /// Any placement other than None gives this same outside layout, and both nodes share one text
    /// flow node instance.
    /// </summary>
    private SyntaxNode[] CreateTotalLabels( ISyntaxNodeProducer owner )
    {
        if ( LabelSettings.TotalLabel is LabelPlacementNone )
            return [];

        var textAnnotation = new TextFlowSyntaxAnnotation( owner, InheritDataPointer.Instance );
        var textNode = new SyntaxNode( textAnnotation );

        var positiveAnnotation = new TotalLabelSyntaxAnnotation( SpecialDataPointer.MaximumValue,
                                                                 LabelPlacementOutside.Instance,
                                                                 owner,
                                                                 TotalLabelType.Positive );

        var negativeAnnotation = new TotalLabelSyntaxAnnotation( SpecialDataPointer.MinimumValue,
                                                                 LabelPlacementOutside.Instance,
                                                                 owner,
                                                                 TotalLabelType.Negative );


        var positiveNode = new SyntaxNode( positiveAnnotation,
                                           textNode );

        var negativeNode = new SyntaxNode( negativeAnnotation,
                                           textNode );

        return
        [
            positiveNode,
            negativeNode,
        ];
    }

    #region IPlotDefinition

    /// <summary>
    /// The explicit interface members forward to the public With methods below, which return the
    /// concrete type; callers holding only the interface still get a new StackedBarPlotDefinition.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithAuxiliaries( ImmutableArray<IModifierAuxiliary> auxiliaries ) => WithAuxiliaries( auxiliaries );

    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes( ImmutableArray<IAuxiliaryShape> auxiliaryShapes ) => WithAuxiliaryShapes( auxiliaryShapes );

    IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderColor( IColorPointer borderColor ) => WithBorderColor( borderColor );

    IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderThickness( double borderThickness ) => WithBorderThickness( borderThickness );

    IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis( ICategoryAxisSettings categoryAxis ) => WithCategoryAxis( categoryAxis );

    IPlotDefinition IPlotDefinition.WithColorKey( IColorSchemePointer colorKey ) => WithColorKey( colorKey );

    IPlotDefinition IPlotDefinition.WithKey( PlotDefinitionKey key ) => WithKey( key );

    ILabelPlotDefinition ILabelPlotDefinition.WithLabelPlacement( ILabelPlacement labelPlacement ) => WithLabelPlacement( labelPlacement );

    IPlotDefinition IPlotDefinition.WithSeries( SeriesStructure series ) => WithSeries( series );

    /// <summary>
    /// Forwards to the method spelled WithTotalsLabelPlacement; the names differ between the
    /// interface and the class.
    /// </summary>
    ITotalLabelPlotDefinition ITotalLabelPlotDefinition.WithTotalLabelPlacement( ILabelPlacement labelPlacement ) => WithTotalsLabelPlacement( labelPlacement );

    IPlotDefinition IPlotDefinition.WithValueAxisSettings( ImmutableArray<ValueAxisSettings> valueAxisSettings ) => WithValueAxisSettings( valueAxisSettings );

    #endregion

    #region Apply

    /// <summary>
    /// Order matters here: the stacked plot node must be injected first, because every later step
    /// targets it through its selector. The remaining steps add, in order, a z-order, total labels,
    /// auxiliaries, the value axis, the series, an optional margin and the category axis. The
    /// returned package has its stack index bumped for the next plot.
    /// </summary>
    public ISyntaxPackage Apply( ISyntaxPackage package,
                                 ISyntaxNodeProducer owner,
                                 PlotConfiguration plotConfiguration,
                                 ISyntaxNodeSelector nodeSelector,
                                 InjectionMode injectionMode )
    {
        // This producer, built from Key and the outer owner, becomes the owner of every node
        // created below, so those nodes can be traced back to this plot definition.
        var plotDefinitionProducer = new PlotDefinitionProducer( Key, owner );
        // Built before any injection, from this instance's category axis settings with Center as
        // the fallback distribution; it is consumed only at the end by InjectCategoryAxisNodes.
        var categoryAxisConfiguration = CategoryAxisConfiguration.FromPlotDefinition( this, DefaultPointDistribution );

        // Index 0 always exists because the constructor rejects any other axis count.
        var valueAxisSettings = ValueAxisSettings[0];
        var numericValueAxisType = AxisType.Normal;
        var valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings( valueAxisSettings, numericValueAxisType, true );

        // The annotation carries the bar kind, the vertical direction and the axis and plot
        // configuration on the one node that all other parts hang under.
        var seriesAnnotation = new StackedPlotSyntaxAnnotation( plotDefinitionProducer, PlotKind.Bar, ChartDirection, valueAxisConfiguration, plotConfiguration );
        var seriesNode = new SyntaxNode( seriesAnnotation );

        package = package.InjectNode( seriesNode, nodeSelector, injectionMode );
        // Selects the stacked plot node just injected; everything below attaches to or styles that
        // node.
        var seriesNodeDescendantsSelector = new ExactNodeSelector( seriesNode );

        package = package.SetProperty<ZOrderProperty, int>( package.StackIndex,
                                                            seriesNodeDescendantsSelector,
                                                            PropertyOrigin.Modifier );

        // Computed before the series are created, so appended total labels come before the
        // appended series nodes among the plot node's children.
        var totalLabels = CreateTotalLabels( plotDefinitionProducer );

        package = package.InjectNodes( totalLabels,
                                       seriesNodeDescendantsSelector,
                                       InjectionMode.Append );

        package = PlotDefinitionResources.InjectAuxiliaryNodes( package,
                                                                Auxiliaries,
                                                                AuxiliaryShapes,
                                                                plotDefinitionProducer,
                                                                seriesAnnotation,
                                                                seriesNodeDescendantsSelector );

        package = ValueAxisNodeCreator.CreateValueAxisNodeLegacy( package,
                                                                  plotDefinitionProducer,
                                                                  plotConfiguration,
                                                                  seriesNode,
                                                                  ValueAxisSettings[0] );

        package = CreateSeriesNodes( package,
                                     plotDefinitionProducer,
                                     seriesNodeDescendantsSelector );

        // Only a Manual margin writes a property; an inherited margin, such as the default of 4,
        // adds nothing here.
        if ( Margin.Mode == SettingMode.Manual )
        {
            package = package.SetProperty<MarginProperty, Thickness>( Margin.Value, seriesNodeDescendantsSelector, PropertyOrigin.Modifier );
        }

        package = PlotDefinitionResources.InjectCategoryAxisNodes( package,
                                                                   plotDefinitionProducer,
                                                                   categoryAxisConfiguration,
                                                                   ChartDirection );


        // Raising the stack index in the returned package means a plot applied afterwards to the
        // same package reads a different StackIndex for its z-order.
        return package.BumpStackIndex( 10000 );
    }

    #endregion

    #region IEquatable

    /// <summary>
    /// Compares all twelve stored settings: the key with ==, the color pointers with Equals, the
    /// thickness with ==, and the rest with data equality, where sequences are compared element by
    /// element.
    /// </summary>
    public bool Equals( StackedBarPlotDefinition? other )
    {
        if ( ReferenceEquals( this, other ) )
            return true;

        return other is not null && Key == other.Key &&
               LabelSettings.IsDataEqual( other.LabelSettings ) &&
               ValueAxisSettings.IsSequenceDataEqual( other.ValueAxisSettings ) &&
               Series.IsDataEqual( other.Series ) &&
               ColorKey.Equals( other.ColorKey ) &&
               BorderColor.Equals( other.BorderColor ) &&
               BorderThickness == other.BorderThickness &&
               Height.IsDataEqual( other.Height ) &&
               Margin.IsDataEqual( other.Margin ) &&
               Auxiliaries.IsSequenceDataEqual( other.Auxiliaries ) &&
               AuxiliaryShapes.IsSequenceDataEqual( other.AuxiliaryShapes ) &&
               CategoryAxis.IsDataEqual( other.CategoryAxis );
    }

    /// <summary>
    /// Any object that is not a StackedBarPlotDefinition, including null, compares unequal.
    /// </summary>
    public override bool Equals( object? obj )
    {
        return obj is StackedBarPlotDefinition other && Equals( other );
    }

    /// <summary>
    /// Only Key is hashed, which stays consistent with Equals because equal instances share a key.
    /// Instances that differ only in other settings collide; for example every CreateDefault result
    /// hashes the same, since all use PlotDefinitionKey.Empty.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine( Key );
    }

    #endregion

    #region IResourceDependant

    /// <summary>
    /// Yields at most one key, and only when the series color scheme points to a resource; the
    /// border color and per-series colors are not examined here.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        if ( ColorKey is IResourceColorSchemePointer resourceColorKey )
            yield return resourceColorKey.Key;
    }

    #endregion

    #region IDataEquatable

    /// <summary>
    /// Null or any other plot definition type gives false; otherwise it is the same full comparison
    /// as Equals.
    /// </summary>
    public bool IsDataEqual( IPlotDefinition? other ) => other is StackedBarPlotDefinition pd && Equals( pd );

    #endregion

    #region With

    /// <summary>
    /// This and the following With methods copy every setting unchanged except the one passed in,
    /// so each result shows the same key and settings apart from that change.
    /// </summary>
    public StackedBarPlotDefinition WithAuxiliaries( ImmutableArray<IModifierAuxiliary> auxiliaries ) => new( Key,
                                                                                                              ColorKey,
                                                                                                              BorderColor,
                                                                                                              BorderThickness,
                                                                                                              LabelSettings,
                                                                                                              ValueAxisSettings,
                                                                                                              Series,
                                                                                                              auxiliaries,
                                                                                                              AuxiliaryShapes,
                                                                                                              Height,
                                                                                                              Margin,
                                                                                                              CategoryAxis );

    public StackedBarPlotDefinition WithAuxiliaryShapes( ImmutableArray<IAuxiliaryShape> auxiliaryShapes ) => new( Key,
                                                                                                                   ColorKey,
                                                                                                                   BorderColor,
                                                                                                                   BorderThickness,
                                                                                                                   LabelSettings,
                                                                                                                   ValueAxisSettings,
                                                                                                                   Series,
                                                                                                                   Auxiliaries,
                                                                                                                   auxiliaryShapes,
                                                                                                                   Height,
                                                                                                                   Margin,
                                                                                                                   CategoryAxis );

    public StackedBarPlotDefinition WithBorderColor( IColorPointer borderColor ) => new( Key,
                                                                                         ColorKey,
                                                                                         borderColor,
                                                                                         BorderThickness,
                                                                                         LabelSettings,
                                                                                         ValueAxisSettings,
                                                                                         Series,
                                                                                         Auxiliaries,
                                                                                         AuxiliaryShapes,
                                                                                         Height,
                                                                                         Margin,
                                                                                         CategoryAxis );

    public StackedBarPlotDefinition WithBorderThickness( double borderThickness ) => new( Key,
                                                                                          ColorKey,
                                                                                          BorderColor,
                                                                                          borderThickness,
                                                                                          LabelSettings,
                                                                                          ValueAxisSettings,
                                                                                          Series,
                                                                                          Auxiliaries,
                                                                                          AuxiliaryShapes,
                                                                                          Height,
                                                                                          Margin,
                                                                                          CategoryAxis );

    public StackedBarPlotDefinition WithCategoryAxis( ICategoryAxisSettings categoryAxis ) => new( Key,
                                                                                                   ColorKey,
                                                                                                   BorderColor,
                                                                                                   BorderThickness,
                                                                                                   LabelSettings,
                                                                                                   ValueAxisSettings,
                                                                                                   Series,
                                                                                                   Auxiliaries,
                                                                                                   AuxiliaryShapes,
                                                                                                   Height,
                                                                                                   Margin,
                                                                                                   categoryAxis );

    public StackedBarPlotDefinition WithColorKey( IColorSchemePointer colorKey ) => new( Key,
                                                                                         colorKey,
                                                                                         BorderColor,
                                                                                         BorderThickness,
                                                                                         LabelSettings,
                                                                                         ValueAxisSettings,
                                                                                         Series,
                                                                                         Auxiliaries,
                                                                                         AuxiliaryShapes,
                                                                                         Height,
                                                                                         Margin,
                                                                                         CategoryAxis );

    public StackedBarPlotDefinition WithHeight( ModableValue<double, SizeSettingMode> height ) => new( Key,
                                                                                                       ColorKey,
                                                                                                       BorderColor,
                                                                                                       BorderThickness,
                                                                                                       LabelSettings,
                                                                                                       ValueAxisSettings,
                                                                                                       Series,
                                                                                                       Auxiliaries,
                                                                                                       AuxiliaryShapes,
                                                                                                       height,
                                                                                                       Margin,
                                                                                                       CategoryAxis );

    public StackedBarPlotDefinition WithKey( PlotDefinitionKey key ) => new( key,
                                                                             ColorKey,
                                                                             BorderColor,
                                                                             BorderThickness,
                                                                             LabelSettings,
                                                                             ValueAxisSettings,
                                                                             Series,
                                                                             Auxiliaries,
                                                                             AuxiliaryShapes,
                                                                             Height,
                                                                             Margin,
                                                                             CategoryAxis );

    /// <summary>
    /// Replaces only the inside placement within the label container; the total label placement
    /// carries over unchanged.
    /// </summary>
    public StackedBarPlotDefinition WithLabelPlacement( ILabelPlacement labelPlacement )
    {
        var newLabelSettings = LabelSettings.WithInsideLabelPlacement( labelPlacement );

        return new StackedBarPlotDefinition( Key,
                                             ColorKey,
                                             BorderColor,
                                             BorderThickness,
                                             newLabelSettings,
                                             ValueAxisSettings,
                                             Series,
                                             Auxiliaries,
                                             AuxiliaryShapes,
                                             Height,
                                             Margin,
                                             CategoryAxis );
    }

    public StackedBarPlotDefinition WithMargin( ModableValue<Thickness> margin ) => new( Key,
                                                                                         ColorKey,
                                                                                         BorderColor,
                                                                                         BorderThickness,
                                                                                         LabelSettings,
                                                                                         ValueAxisSettings,
                                                                                         Series,
                                                                                         Auxiliaries,
                                                                                         AuxiliaryShapes,
                                                                                         Height,
                                                                                         margin,
                                                                                         CategoryAxis );

    public StackedBarPlotDefinition WithSeries( SeriesStructure series ) => new( Key,
                                                                                 ColorKey,
                                                                                 BorderColor,
                                                                                 BorderThickness,
                                                                                 LabelSettings,
                                                                                 ValueAxisSettings,
                                                                                 series,
                                                                                 Auxiliaries,
                                                                                 AuxiliaryShapes,
                                                                                 Height,
                                                                                 Margin,
                                                                                 CategoryAxis );

    /// <summary>
    /// Replaces only the total label placement; the inside label placement carries over unchanged.
    /// </summary>
    public StackedBarPlotDefinition WithTotalsLabelPlacement( ILabelPlacement totalLabelPlacement )
    {
        var newLabelSettings = LabelSettings.WithTotalLabelPlacement( totalLabelPlacement );

        return new StackedBarPlotDefinition( Key,
                                             ColorKey,
                                             BorderColor,
                                             BorderThickness,
                                             newLabelSettings,
                                             ValueAxisSettings,
                                             Series,
                                             Auxiliaries,
                                             AuxiliaryShapes,
                                             Height,
                                             Margin,
                                             CategoryAxis );
    }

    /// <summary>
    /// Goes through the constructor, so an array that does not hold exactly one axis throws here
    /// instead of producing an instance.
    /// </summary>
    public StackedBarPlotDefinition WithValueAxisSettings( ImmutableArray<ValueAxisSettings> valueAxisSettings ) => new( Key,
                                                                                                                          ColorKey,
                                                                                                                          BorderColor,
                                                                                                                          BorderThickness,
                                                                                                                          LabelSettings,
                                                                                                                          valueAxisSettings,
                                                                                                                          Series,
                                                                                                                          Auxiliaries,
                                                                                                                          AuxiliaryShapes,
                                                                                                                          Height,
                                                                                                                          Margin,
                                                                                                                          CategoryAxis );

    #endregion

    #region Serializer

    /// <summary>
    /// Stores members under fixed numeric ids. Ids registered through RegisterMigration hold older
    /// formats that are read only so Migrate can carry them into the current members with ids 1, 3,
    /// 5 and 8 through 16.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<StackedBarPlotDefinition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Id 0 holds a single value axis from older data; Migrate wraps it into the array
            // member with id 11.
            RegisterMigration<ValueAxisSettings>( 0 );

            RegisterMember<SeriesStructure>( 1,
                                             nameof( Series ) );

            // Id 2 holds an older chart color key, which Migrate converts into the color scheme
            // pointer with id 15.
            RegisterMigration<ILegacyChartColorKey>( 2 );

            RegisterMember<ModableValue<double, SizeSettingMode>>( 3,
                                                                   nameof( Height ) );

            // Id 4 holds a plain Thickness margin from older data, which Migrate turns into the
            // mode-aware margin with id 10.
            RegisterMigration<Thickness>( 4 );

            RegisterMember<StackedBarLabelSettingsContainer>( 5,
                                                              nameof( LabelSettings ) );

            // Id 6 holds a plain border Color, which Migrate converts into the color pointer with
            // id 14.
            RegisterMigration<Color>( 6 );

            // Id 7 holds a border thickness enum, which Migrate turns into the numeric thickness
            // with id 12.
            RegisterMigration<BorderThicknessMode>( 7 );

            RegisterMember<PlotDefinitionKey>( 8,
                                               nameof( Key ) );

            RegisterMember<ImmutableArray<IModifierAuxiliary>>( 9,
                                                                nameof( Auxiliaries ) );

            RegisterMember<ModableValue<Thickness>>( 10,
                                                     nameof( Margin ) );

            RegisterMember<ImmutableArray<ValueAxisSettings>>( 11,
                                                               nameof( ValueAxisSettings ) );

            RegisterMember<double>( 12,
                                    nameof( BorderThickness ) );

            RegisterMember<ICategoryAxisSettings>( 13,
                                                   nameof( CategoryAxis ) );

            RegisterMember<IColorPointer>( 14,
                                           nameof( BorderColor ) );

            RegisterMember<IColorSchemePointer>( 15,
                                                 nameof( ColorKey ) );

            RegisterMember<ImmutableArray<IAuxiliaryShape>>( 16,
                                                             nameof( AuxiliaryShapes ) );
        }

        /// <summary>
        /// First supplies defaults for auxiliaries, category axis and auxiliary shapes, then fills
        /// each current member from its older id only when the current one was not stored. The
        /// auxiliary shape migration runs last, after the defaults for ids 9 and 16 are in place.
        /// </summary>
        protected override void Migrate( IMigrationMessage message )
        {
            message.SetMigrationDefaultValue( 9, ImmutableArray<IModifierAuxiliary>.Empty );

            // Uses the same centered, origin-placed category axis that CreateDefault builds, so
            // migrated and newly created plots start alike.
            message.SetMigrationDefaultValue(
                                             13,
                                             CategoryAxisSettings.Create( PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo ) );

            message.SetMigrationDefaultValue( 16, ImmutableArray<IAuxiliaryShape>.Empty );

            const uint marginMemberId = 4;
            const uint newMarginMemberId = 10;

            // An older stored margin becomes Manual, so Apply writes it; for example a stored
            // thickness of 8 becomes Manual(8). Without an older margin the inherited default of 4
            // is used, which Apply does not write.
            if ( !message.IsExplicitlySet( newMarginMemberId ) )
            {
                var value = message.IsExplicitlySet( marginMemberId )
                    ? ModableValue<Thickness>.Manual( message.GetMemberValue<Thickness>( marginMemberId ) )
                    : s_defaultMargin;

                message.OverwriteValue( newMarginMemberId, value );
            }

            // Only older data that has the single axis and lacks the array is converted. The
            // one-element array it produces is the only shape the constructor accepts.
            if ( message.IsExplicitlySet( 0 ) && !message.IsExplicitlySet( 11 ) )
            {
                var valueAxisSettings = message.GetMemberValue<ValueAxisSettings>( 0 );

                message.OverwriteValue( 11, ImmutableArray.Create( valueAxisSettings ) );
            }

            // Without a stored numeric thickness, the value is taken from the older enum when
            // present and otherwise falls back to 0.0.
            if ( !message.IsExplicitlySet( 12 ) )
            {
                double borderThickness = c_defaultBorderThickness;

                if ( message.IsExplicitlySet( 7 ) )
                {
                    var borderThicknessEnum = message.GetMemberValue<BorderThicknessMode>( 7 );

                    borderThickness = borderThicknessEnum.GetMigratedNumeric();
                }

                message.OverwriteValue( 12, borderThickness );
            }

            // Carries the older border Color at id 6 into the pointer member with id 14.
            ColorPointerMigrator.Migrate<Color, IColorPointer>( message, 6, 14 );

            // Carries the older chart color key at id 2 into the scheme pointer member with id 15.
            ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>( message, 2, 15 );

            // Reads the auxiliaries at id 9 and the shapes at id 16 after both have defaults, and
            // takes the message by ref.
            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries( 9, 16, null, ref message );
        }
    }

    #endregion
}
