/*
 * Describes an immutable chart plot that draws stacked bars (stacked columns when the chart is
 * horizontal) together with line series, and turns that description into syntax nodes. The static
 * factories build a default instance, and each With method returns a changed copy. Apply hands the
 * definition to PlotGenerationModule.InjectStandardPlot. ApplyPlot takes one GeneratedPlot and
 * routes it by PlotKind to ApplyBar or ApplyLine; each step takes the immutable package and
 * returns the next one. The nested Serializer maps members to numbered slots and upgrades older
 * stored data into the current slots.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Chart.Modules;
using static Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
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
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Migrators;
using System.Collections.Frozen;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Equality compares every stored member by data, but the hash uses only Key. Definitions that are
/// equal therefore share a hash, and definitions differing only in other members still collide and
/// are told apart by Equals.
/// </summary>
public sealed class StackedBarWithLinePlotDefinition : IStandardPlotDefinition, IStaticStylePlotDefinition,
   IPlotDefinitionWithCategoryAxis, ILinePlotDefinition, IEquatable<StackedBarWithLinePlotDefinition>
{
   /// <summary>
   /// Center is the only distribution this plot offers, and it is also the default, so the two
   /// constants must stay in step.
   /// </summary>
   private const PointDistribution c_availablePointDistributions = PointDistribution.Center;
   private const AxisType c_defaultAxisType = AxisType.Normal;
   private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

   /// <summary>
   /// Gets a horizontal plot whose default value axis sits at the Top, starting from
   /// SeriesStructure.EmptyRow rather than the Empty used by CreateVertical.
   /// </summary>
   public static StackedBarWithLinePlotDefinition CreateHorizontal(
      IColorSchemePointer colorKey,
      IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
   {
      return Create(colorKey, ChartDirection.Horizontal, SeriesStructure.EmptyRow, valueAxisKeyGenerator);
   }

   /// <summary>
   /// Gets a vertical plot whose default value axis sits at the Left; each factory call takes one
   /// key from the generator.
   /// </summary>
   public static StackedBarWithLinePlotDefinition CreateVertical(
      IColorSchemePointer colorKey,
      IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
   {
      return Create(colorKey, ChartDirection.Vertical, SeriesStructure.Empty, valueAxisKeyGenerator);
   }

   /// <summary>
   /// Only the value axis count is checked here; every other argument is stored as given. Each With
   /// method goes through this constructor, so the check runs on every copy too.
   /// </summary>
   public StackedBarWithLinePlotDefinition(
      PlotDefinitionKey key,
      IColorSchemePointer colorKey,
      ImmutableArray<ValueAxisSettings> valueAxisSettings,
      SeriesStructure series,
      ImmutableArray<IModifierAuxiliary> auxiliaries,
      ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
      ModableValue<Thickness> margin,
      StaticPlotStyle style,
      ChartDirection chartDirection,
      ModableValue<double, SizeSettingMode> size,
      ICategoryAxisSettings categoryAxis,
      bool useSmoothLines)
   {
      // An empty array, e.g. Length 0 passed to WithValueAxisSettings, throws here; one axis or
      // more is accepted, which fits SupportsMultipleAxis being true.
      if (valueAxisSettings.Length < 1)
         throw new ArgumentException("Must have atleast one value axis", nameof(valueAxisSettings));

      ColorKey = colorKey;
      ValueAxisSettings = valueAxisSettings;
      Series = series;
      Auxiliaries = auxiliaries;
      AuxiliaryShapes = auxiliaryShapes;
      Margin = margin;
      Style = style;
      Key = key;
      ChartDirection = chartDirection;
      Size = size;
      CategoryAxis = categoryAxis;
      UseSmoothLines = useSmoothLines;
   }

   public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
   public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
   public PointDistribution AvailablePointDistributions => c_availablePointDistributions;
   public ICategoryAxisSettings CategoryAxis { get; }
   public ChartDirection ChartDirection { get; }
   public IColorSchemePointer ColorKey { get; }
   public AxisType DefaultAxisType => c_defaultAxisType;
   public PointDistribution DefaultPointDistribution => c_defaultPointDistributions;
   public AbstractIcons Icon => AbstractIcons.BarWithLine;
   public PlotDefinitionKey Key { get; }
   public ModableValue<Thickness> Margin { get; }
   public SeriesStructure Series { get; }
   public ModableValue<double, SizeSettingMode> Size { get; }
   public StaticPlotStyle Style { get; }
   public bool SupportsMultipleAxis => true;
   public bool UseSmoothLines { get; }
   public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

   /// <summary>
   /// The explicit interface members forward to the public With methods below. A caller holding
   /// only the interface therefore gets the same full copy, with all other members kept.
   /// </summary>
   IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) =>
      WithAuxiliaries(auxiliaries);

   IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) =>
      WithAuxiliaryShapes(auxiliaryShapes);

   IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxis) =>
      WithCategoryAxis(categoryAxis);

   IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey) =>
      WithColorKey(colorKey);

   IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key) => WithKey(key);

   IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series) =>
      WithSeries(series);

   IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style) =>
      WithStyle(style);

   ILinePlotDefinition ILinePlotDefinition.WithUseSmoothLines(bool useSmoothLines) =>
      WithUseSmoothLines(useSmoothLines);

   IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) =>
      WithValueAxisSettings(valueAxisSettings);

   /// <summary>
   /// Bar and StackedColumn both go to ApplyBar, which recomputes the kind from ChartDirection. Any
   /// kind other than these and LinePlot returns the package unchanged. These are the three kinds
   /// GetPlotKindForSeries can produce.
   /// </summary>
   public ISyntaxPackage ApplyPlot(ISyntaxPackage package, PlotDefinitionProducer producer, ISyntaxNodeSelector nodeSelector,
      GeneratedPlot plot, InjectionMode injectionMode, PlotConfiguration plotConfiguration)
   {
      return plot.PlotKind switch
      {
         PlotKind.Bar or PlotKind.StackedColumn => ApplyBar(
            package, producer, nodeSelector, injectionMode, plot, plotConfiguration),
         PlotKind.LinePlot => ApplyLine(
            package, producer, nodeSelector, injectionMode, plot, plotConfiguration),
         _ => package
      };
   }

   /// <summary>
   /// Wraps Key and the owning producer into a PlotDefinitionProducer, so nodes injected later
   /// carry this definition's key, then leaves generation to PlotGenerationModule.
   /// </summary>
   public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner,
      PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
   {
      var producer = new PlotDefinitionProducer(Key, owner);
      return PlotGenerationModule.InjectStandardPlot(package, this, plotConfiguration, producer, nodeSelector);
   }

   /// <summary>
   /// The ReferenceEquals shortcut skips the member-by-member walk for the same instance. Arrays
   /// and nested settings are compared by content through IsSequenceDataEqual and IsDataEqual, not
   /// by reference.
   /// </summary>
   public bool Equals(StackedBarWithLinePlotDefinition? other)
   {
      if (ReferenceEquals(this, other))
         return true;

      return other != null
         && Key == other.Key
         && ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings)
         && Series.IsDataEqual(other.Series)
         && Auxiliaries.IsSequenceDataEqual(other.Auxiliaries)
         && AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes)
         && ColorKey.Equals(other.ColorKey)
         && Margin.IsDataEqual(other.Margin)
         && Style.Equals(other.Style)
         && ChartDirection == other.ChartDirection
         && Size.IsDataEqual(other.Size)
         && CategoryAxis.IsDataEqual(other.CategoryAxis)
         && UseSmoothLines == other.UseSmoothLines;
   }

   public override bool Equals(object? obj)
   {
      return obj is StackedBarWithLinePlotDefinition definition && Equals(definition);
   }

   /// <summary>
   /// Both flags are fixed to true, whatever the direction or series.
   /// </summary>
   public PlotDefinitionGridlineSupport GetGridlineSupport()
   {
      return new PlotDefinitionGridlineSupport(true, true);
   }

   /// <summary>
   /// Only Key is hashed, so this stays consistent with Equals, which requires equal keys.
   /// </summary>
   public override int GetHashCode() => HashCode.Combine(Key);

   /// <summary>
   /// Series marked with CombineAsLinePlotSeriesSettings become lines; all others become bars.
   /// Example: plain settings on a Horizontal chart give StackedColumn, and the same settings on a
   /// Vertical chart give Bar.
   /// </summary>
   public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
   {
      return settings switch
      {
         CombineAsLinePlotSeriesSettings => PlotKind.LinePlot,
         _ when ChartDirection == ChartDirection.Horizontal => PlotKind.StackedColumn,
         _ => PlotKind.Bar
      };
   }

   /// <summary>
   /// Yields at most one key, and none when the color pointer does not come from a resource.
   /// </summary>
   public IEnumerable<ResourceItemKey> GetResourceKeys()
   {
      if (ColorKey is IResourceColorSchemePointer resourcePointer)
         yield return resourcePointer.Key;
   }

   /// <summary>
   /// Both Default and Full labels are offered, in that order.
   /// </summary>
   public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
   {
      yield return SeriesLabelType.Default;
      yield return SeriesLabelType.Full;
   }

   /// <summary>
   /// Only another StackedBarWithLinePlotDefinition can be data-equal; any other IPlotDefinition
   /// type, or null, gives false.
   /// </summary>
   public bool IsDataEqual(IPlotDefinition? other)
   {
      return other is StackedBarWithLinePlotDefinition definition && Equals(definition);
   }

   /// <summary>
   /// Each With method copies every member and replaces just one. Because a new instance is built
   /// each time, chained calls allocate one object per call.
   /// </summary>
   public StackedBarWithLinePlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) =>
      new(Key, ColorKey, ValueAxisSettings, Series, auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size,
         CategoryAxis, UseSmoothLines);

   public StackedBarWithLinePlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) =>
      new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, Margin, Style, ChartDirection, Size,
         CategoryAxis, UseSmoothLines);

   public StackedBarWithLinePlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis) =>
      new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size,
         categoryAxis, UseSmoothLines);

   public StackedBarWithLinePlotDefinition WithColorKey(IColorSchemePointer colorKey) =>
      new(Key, colorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size,
         CategoryAxis, UseSmoothLines);

   public StackedBarWithLinePlotDefinition WithKey(PlotDefinitionKey key) =>
      new(key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size,
         CategoryAxis, UseSmoothLines);

   public StackedBarWithLinePlotDefinition WithMargin(ModableValue<Thickness> margin) =>
      new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, margin, Style, ChartDirection, Size,
         CategoryAxis, UseSmoothLines);

   public StackedBarWithLinePlotDefinition WithSeries(SeriesStructure series) =>
      new(Key, ColorKey, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size,
         CategoryAxis, UseSmoothLines);

   public StackedBarWithLinePlotDefinition WithSize(ModableValue<double, SizeSettingMode> size) =>
      new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, size,
         CategoryAxis, UseSmoothLines);

   /// <summary>
   /// The parameter name labelSettings is used here, yet the value replaces the whole Style.
   /// </summary>
   public StackedBarWithLinePlotDefinition WithStyle(StaticPlotStyle labelSettings) =>
      new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, labelSettings, ChartDirection,
         Size, CategoryAxis, UseSmoothLines);

   public StackedBarWithLinePlotDefinition WithUseSmoothLines(bool useSmoothLines) =>
      new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size,
         CategoryAxis, useSmoothLines);

   public StackedBarWithLinePlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) =>
      new(Key, ColorKey, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size,
         CategoryAxis, UseSmoothLines);

   /// <summary>
   /// Builds the bar half of the plot. An empty series list adds nothing. Otherwise this method
   /// injects the plot node, then sets z-order, bar size and axis clipping on it. It then adds a
   /// bar node per series under the plot, and a full-series node per series through the cross
   /// selector. Margin and auxiliaries come last. Every later step targets the injected node, so
   /// the injection must come first.
   /// </summary>
   private ISyntaxPackage ApplyBar(ISyntaxPackage package, PlotDefinitionProducer owner,
      ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, GeneratedPlot plot,
      PlotConfiguration plotConfiguration)
   {
      if (plot.Series.IsEmpty)
         return package;

      var valueAxisConfig =
         ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Normal, legacy: true);

      // Uses the same direction rule as GetPlotKindForSeries, so the annotation kind matches the
      // kind that routed this plot here.
      var plotKind = ChartDirection == ChartDirection.Horizontal ? PlotKind.StackedColumn : PlotKind.Bar;
      var annotation = new StackedPlotSyntaxAnnotation(owner, plotKind, ChartDirection,
         valueAxisConfig, plotConfiguration);

      var plotNode = new SyntaxNode(annotation);

      package = package.InjectNode(plotNode, nodeSelector, injectionMode);
      // Later property and node calls aim at exactly this new node, so other plots in the package
      // are left untouched.
      var exactSelector = new ExactNodeSelector(plotNode);

      package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, exactSelector, PropertyOrigin.Modifier);

      package = ApplySizeToBar(package, exactSelector);
      package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, exactSelector, plot.ValueAxis);

      // The cross selector selects all line series 
      var seriesSelector =
         new PlotCrossSelector(owner.PlotDefinitionKey, annotation.PlotKind, valueAxisConfig.ValueAxisKey);

      // Rent may return a longer array than asked for. Every use below therefore limits itself to
      // the first plot.Series.Length slots, which are the only ones filled.
      var barSeriesNodes = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
      var fullSeriesNodes = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
      try
      {
         for (var i = 0; i < plot.Series.Length; i++)
         {
            // CreateBarSeriesNode takes the package by ref and may replace it, so each series sees
            // the package left by the previous one.
            barSeriesNodes[i] = PlotDefinitionResources.CreateBarSeriesNode(ref package, owner, plot.Series[i]);
            fullSeriesNodes[i] = PlotDefinitionResources.CreateFullSeriesNode(owner, plot.Series[i]);
         }

         package = package.InjectNodes(barSeriesNodes.AsSpan(0, plot.Series.Length), exactSelector, InjectionMode.Append);
         package = package.InjectNodes(fullSeriesNodes.AsSpan(0, plot.Series.Length), seriesSelector,
            InjectionMode.Append);
      }
      finally
      {
         // Returning to the shared pool does not clear the arrays by itself. Clearing the used
         // slots first keeps pooled arrays from holding SyntaxNode references.
         barSeriesNodes.AsSpan(0, plot.Series.Length).Clear();
         fullSeriesNodes.AsSpan(0, plot.Series.Length).Clear();
         ArrayPool<SyntaxNode>.Shared.Return(barSeriesNodes);
         ArrayPool<SyntaxNode>.Shared.Return(fullSeriesNodes);
      }

      // Margin is written only in Manual mode; in any other mode no margin property is set here.
      if (Margin.Mode == SettingMode.Manual)
         package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, exactSelector, PropertyOrigin.Modifier);

      package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner, annotation,
         exactSelector, Style, false, true);

      return package;
   }

   /// <summary>
   /// Builds the line half. It differs from ApplyBar in several ways: the smooth-line flag travels
   /// in the annotation's property dictionary, auxiliaries are injected before axis clipping and
   /// with the last flag false, series are injected one at a time, and no bar size is applied.
   /// </summary>
   private ISyntaxPackage ApplyLine(ISyntaxPackage package, PlotDefinitionProducer owner,
      ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, GeneratedPlot plot,
      PlotConfiguration plotConfiguration)
   {
      if (plot.Series.IsEmpty)
         return package;

      // The smooth-line flag is stored under the string key "Attribute_Smooth_Line"; readers of
      // the annotation must use the same key.
      var propertyBuilder = ImmutableDictionary.CreateBuilder<string, object>();
      propertyBuilder.Add("Attribute_Smooth_Line", UseSmoothLines);

      var valueAxisConfig =
         ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Normal, legacy: true);

      var annotation = new PlotSyntaxAnnotation(owner, PlotKind.LinePlot, ChartDirection, valueAxisConfig,
         propertyBuilder.ToImmutableDictionary(), plotConfiguration);

      var plotNode = new SyntaxNode(annotation);

      package = package.InjectNode(plotNode, nodeSelector, injectionMode);
      var exactSelector = new ExactNodeSelector(plotNode);

      package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, exactSelector, PropertyOrigin.Modifier);

      package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner, annotation,
         exactSelector, Style, false, false);
      package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, exactSelector, plot.ValueAxis);

      // The cross selector selects all bar series 
      var plotSelector =
         new PlotCrossSelector(owner.PlotDefinitionKey, annotation.PlotKind, valueAxisConfig.ValueAxisKey);

      // Each series gets a line node under this plot and a full-series node placed through the
      // cross selector. The package is reassigned after each call so that the next call builds on
      // it.
      foreach (var series in plot.Series)
      {
         package = PlotDefinitionResources.InjectLineSeriesNode(package, owner, exactSelector, series);
         package = PlotDefinitionResources.InjectFullSeriesNode(package, owner, plotSelector, series);
      }

      if (Margin.Mode == SettingMode.Manual)
         package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, exactSelector, PropertyOrigin.Modifier);

      return package;
   }

   /// <summary>
   /// Inherit mode leaves bar size untouched. Otherwise the size is set on every
   /// PlotSeriesGraphicsAnnotation node below the plot: as Height for Vertical and as Width for
   /// Horizontal. Any other direction leaves the package unchanged. Example: the factory default of
   /// 56 Relative on a vertical chart becomes a relative height of 56 on each bar graphic.
   /// </summary>
   private ISyntaxPackage ApplySizeToBar(ISyntaxPackage package, ExactNodeSelector plotNodeSelector)
   {
      if (Size.Mode == SizeSettingMode.Inherit)
         return package;

      var selector = new AllSelector(new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(),
         new DescendantsOfSelector(plotNodeSelector));

      var size = ModableLength.FromModableValue(Size);
      switch (ChartDirection)
      {
         case ChartDirection.Vertical:
            package = package.SetProperty<HeightProperty, ModableLength>(size, selector, PropertyOrigin.Modifier);
            break;
         case ChartDirection.Horizontal:
            package = package.SetProperty<WidthProperty, ModableLength>(size, selector, PropertyOrigin.Modifier);
            break;
      }

      return package;
   }

   /// <summary>
   /// Holds a thickness of 4 but is built through Inherit. ApplyBar and ApplyLine write a margin
   /// only in Manual mode.
   /// </summary>
   private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4d);

   /// <summary>
   /// Returns exactly one visible default axis keyed from the generator: Left for Vertical and Top
   /// for Horizontal. Any other direction throws NotSupportedException before a key is taken.
   /// </summary>
   private static ImmutableArray<ValueAxisSettings> CreateDefaultAxis(ChartDirection chartDirection, IUniqueKeyGenerator<ValueAxisKey> keyGen)
   {
      return chartDirection switch
      {
         ChartDirection.Vertical => [
            Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Left, visible: true).WithKey(keyGen.GetNext())
         ],
         ChartDirection.Horizontal => [
            Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Top, visible: true).WithKey(keyGen.GetNext())
         ],
         _ => throw new NotSupportedException($"{nameof(ChartDirection)}: {chartDirection} not supported")
      };
   }

   /// <summary>
   /// Shared by both factories. It sets an empty key, no auxiliaries or shapes, the default margin,
   /// a label-placement stack, a relative size of 56, a centered category axis placed at Origo, and
   /// straight lines.
   /// </summary>
   private static StackedBarWithLinePlotDefinition Create(
      IColorSchemePointer colorKey,
      ChartDirection chartDirection,
      SeriesStructure series,
      IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
   {
      var valueAxisSettings = CreateDefaultAxis(chartDirection, valueAxisKeyGenerator);

      // Paired with SizeSettingMode.Relative below, so this is a relative bar size, not a fixed
      // length.
      const double defaultSize = 56;

      return new StackedBarWithLinePlotDefinition(
         PlotDefinitionKey.Empty,
         colorKey,
         valueAxisSettings,
         series,
         ImmutableArray<IModifierAuxiliary>.Empty,
         ImmutableArray<IAuxiliaryShape>.Empty,
         s_defaultMargin,
         StaticPlotStyle.Empty
            .WithLabelPlacement(StaticCustomizationStack<ILabelPlacement>.Empty
            .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.StackedBar, LabelPlacementInside.Center))
            .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Line, LabelPlacementOutside.Instance))
            .Push(new StaticCustomization<ILabelPlacement>(new AllTotalLabelsCustomizationTarget(), LabelPlacementOutside.Instance))
            .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))
         ),
         chartDirection,
         ModableValue<double, SizeSettingMode>.Create(defaultSize, SizeSettingMode.Relative),
         CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false),
         false
      );
   }

   /// <summary>
   /// Each number pairs one stored slot with a member. Obsolete numbers are kept reserved, and the
   /// migration slots 5, 7 and 18 are read only so Migrate can fill the newer slots 22, 24 and 23.
   /// </summary>
   public sealed class Serializer : CompositeSerializer<StackedBarWithLinePlotDefinition>
   {
      protected override void Configure()
      {
         SkipConstructor = true;

         RegisterMember<PlotDefinitionKey>(0, nameof(Key));
         RegisterObsolete(1);
         RegisterObsolete(2);
         RegisterMember<ImmutableArray<ValueAxisSettings>>(3, nameof(ValueAxisSettings));
         RegisterMember<SeriesStructure>(4, nameof(Series));
         RegisterMigration<ILegacyChartColorKey>(5);
         RegisterMember<ModableValue<Thickness>>(6, nameof(Margin));
         RegisterMigration<ImmutableArray<IModifierAuxiliary>>(7);
         RegisterObsolete(8);
         RegisterMember<ChartDirection>(9, nameof(ChartDirection));
         RegisterObsolete(10);
         RegisterObsolete(11);
         RegisterObsolete(12);
         RegisterMember<ModableValue<double, SizeSettingMode>>(13, nameof(Size));
         RegisterObsolete(14);
         RegisterObsolete(15);
         RegisterObsolete(16);
         RegisterObsolete(17);
         RegisterMigration<StaticPlotStyle>(18);
         RegisterObsolete(19);
         RegisterMember<ICategoryAxisSettings>(20, nameof(CategoryAxis));
         RegisterMember<bool>(21, nameof(UseSmoothLines));

         RegisterMember<IColorSchemePointer>(22, nameof(ColorKey));
         RegisterMember<StaticPlotStyle>(23, nameof(Style));
         RegisterMember<ImmutableArray<IModifierAuxiliary>>(24, nameof(Auxiliaries));
         RegisterMember<ImmutableArray<IAuxiliaryShape>>(25, nameof(AuxiliaryShapes));
      }

      /// <summary>
      /// Upgrades older data in a fixed order. First it fills defaults for old slots, so later
      /// reads find a value. Next it moves color 5 into 22, style 18 into 23 and auxiliaries 7 into
      /// 24. Shapes are then split out of 24 into 25 using style 23. Finally disabled connectors
      /// are dropped, which needs the migrated auxiliaries and style.
      /// </summary>
      protected override void Migrate(IMigrationMessage message)
      {
         message.SetMigrationDefaultValue(18, StaticPlotStyle.Empty);
         message.SetMigrationDefaultValue(7, ImmutableArray<IModifierAuxiliary>.Empty);
         message.SetMigrationDefaultValue(20,
            CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));
         message.SetMigrationDefaultValue(21, false);

         // Converts the legacy color key in slot 5 into the pointer stored in slot 22.
         ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>(message, 5, 22);

         // Slot 23 is derived from the old style only when the stored data did not set it itself,
         // so newer data keeps its own style.
         if (!message.IsExplicitlySet(23))
         {
            var style = message.GetMemberValue<StaticPlotStyle>(18);
            style = StaticPlotStyleMigrator.MigrateToSupportFullSeriesLabels(style);
            message.OverwriteValue(23, style);
         }

         if (!message.IsExplicitlySet(24))
         {
            var key = message.GetMemberValue<PlotDefinitionKey>(0);
            var auxiliaries = message.GetMemberValue<ImmutableArray<IModifierAuxiliary>>(7);
            // Example: old data with no auxiliaries gains one connector whose key is generated
            // from the plot key. Data already holding a connector gains nothing, so at most one is
            // added here.
            if (auxiliaries.OfType<ConnectorModifierAuxiliary>().IsEmpty())
            {
               auxiliaries = auxiliaries.Add(new ConnectorModifierAuxiliary(
                  ConnectorMigrator.GenerateKey(key)));
            }

            message.OverwriteValue(24, auxiliaries);
         }

         // Runs whether or not slot 24 was set explicitly. It reads the auxiliaries and style just
         // prepared and fills slot 25 through the ref message.
         AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(24, 25, 23, ref message);
         var migratedAuxiliaries = message.GetMemberValue<ImmutableArray<IModifierAuxiliary>>(24);
         var defaultStyle = message.GetMemberValue<StaticPlotStyle>(23);
         // Also applies to data that already had slot 24 set; connectors judged disabled under the
         // migrated style are removed from the final list.
         message.OverwriteValue(24, ConnectorMigrator.RemoveDisabledConnectors(migratedAuxiliaries, defaultStyle));
      }
   }
}
