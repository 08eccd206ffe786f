/*
 * Adds a funnel plot for the matched cells. Apply first builds a series node that carries the fill
 * color and, for inside labels, label nodes. It then wraps that series node in a funnel plot node
 * and injects the plot in place of nodes that match the modifier selector and have a non-negative
 * number value. After that it adds category axis nodes, a Z order and an optional manual margin.
 * CreatePlotSeriesNodes must run before CreatePlotNode, because the plot node takes the series
 * node as its child. Instances are immutable; the nested serializer moves older color, label and
 * margin data into their current slots.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public class FunnelPlotModifier :
    IModifierGraphicsProducer
{
    /// <summary>Gets the default value for <see cref="Margin"/>.</summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4d);
    /// <summary>
    /// Fixed at construction; the plot annotation and the category axes both use this direction.
    /// </summary>
    private readonly ChartDirection _chartDirection;

    /// <summary>
    /// Horizontal and Vertical differ only in direction; each is built lazily once and then shared.
    /// </summary>
    public static FunnelPlotModifier Horizontal => s_horizontal.Value;

    public static FunnelPlotModifier Vertical => s_vertical.Value;

    /// <summary>
    /// Private, so instances come from Horizontal, Vertical or the With methods; only the core and
    /// the label setting are null-checked here.
    /// </summary>
    private FunnelPlotModifier(
        ModifierCore modifierCore,
        ChartDirection chartDirection,
        IColorPointer fillColor,
        FunnelPlotLabelSettingsContainer labelSetting,
        ModableValue<Thickness> margin)
    {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        FillColor = fillColor;
        _chartDirection = chartDirection;
        LabelSetting = labelSetting ?? throw new ArgumentNullException(nameof(labelSetting));
        Margin = margin;
    }

    /// <summary>Gets the default label placement.</summary>
    private static FunnelPlotLabelSettingsContainer s_labelPlacementDefault => FunnelPlotLabelSettingsContainer.NoLabel;

    public FilterDomain AvailableDomains => FilterDomain.Cells;

    public ChartDirection ChartDirection => _chartDirection;

    public IColorPointer FillColor { get; }

    public AbstractIcons Icon => AbstractIcons.DialogModifier_FunnelChart;

    public FunnelPlotLabelSettingsContainer LabelSetting { get; }

    public ModableValue<Thickness> Margin { get; }

    public ModifierCore ModifierCore { get; }

    public VerticalAlignment VerticalAlignment { get; }

    /// <summary>
    /// Builds the plot node around the given series node and returns the package unchanged; the new
    /// node comes back only through output and is not yet part of the package.
    /// </summary>
    private ISyntaxPackage CreatePlotNode(
        ISyntaxPackage package,
        ModifierContextOwner owner,
        SyntaxNode childNode,
        out SyntaxNode output)
    {
        // A fresh key on every call, so each Apply produces its own plot definition owned by this
        // modifier's context.
        var plotDefinitionKey = PlotDefinitionKey.CreateUnique();
        var producer = new PlotDefinitionProducer(plotDefinitionKey, owner);
        // Funnel axis with automatic minimum, maximum and major step, no clipping, no axis breaks
        // and no overflow.
        var valueAxisConfiguration = new ValueAxisConfiguration(
            minValue: ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic),
            maxValue: ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic),
            majorValue: ModableDouble.Automatic,
            clipping: ClippingVisibility.None,
            axisType: AxisType.Funnel,
            clippingSettings: ClippingAxisSettings.Default,
            valueAxisKey: ValueAxisKey.Empty,
            allowOverflow: false,
            axisBreaks: [],
            axisSynchronization: AxisSynchronization.SyncResolutionAndSettings);
        var plotSyntaxAnnotation = new PlotSyntaxAnnotation(
            producer,
            PlotKind.FunnelPlot,
            _chartDirection,
            valueAxisConfiguration,
            PlotConfiguration.Empty);

        output = new SyntaxNode(plotSyntaxAnnotation, childNode);

        return package;
    }

    /// <summary>
    /// Builds the series node and writes its fill color into the package; the node itself is handed
    /// back through seriesNode for CreatePlotNode to wrap.
    /// </summary>
    private ISyntaxPackage CreatePlotSeriesNodes(
        ISyntaxPackage package,
        ModifierContextOwner owner,
        out SyntaxNode seriesNode)
    {
        var dataPointer = InheritDataPointer.Instance;
        var seriesNodeChildren = new SyntaxNode(new PlotSeriesGraphicsAnnotation(owner));

        // Only inside placement adds nodes: a series label node wrapping a text flow node goes
        // under the graphics node. Any other placement, such as the default no-label setting,
        // leaves the series without label nodes.
        switch (LabelSetting.Label)
        {
            case LabelPlacementInside:
            {
                var flowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance));
                flowNode = new SyntaxNode(new SeriesLabelAnnotation(owner, InheritDataPointer.Instance, LabelSetting.Label), flowNode);
                seriesNodeChildren = seriesNodeChildren.WithChild(flowNode);
                break;
            }
        }

        var seriesSyntaxAnnotation = new PlotSeriesAnnotation(
            SeriesKey.Empty,
            owner,
            dataPointer);

        seriesNode = new SyntaxNode(
            annotation: seriesSyntaxAnnotation,
            children: seriesNodeChildren);

        // The exact selector limits the fill to this one series node rather than to every node the
        // modifier matches.
        var exactSelector = new ExactNodeSelector(seriesNode);
        var fillColor = new ColorPropertyValue(FillColor, PropertyOrigin.Modifier);

        package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(
            fillColor,
            exactSelector,
            new NotificationTrace(owner, "Could not resolve the color"));

        return package;
    }

    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        var context = new ModifierContextOwner(ModifierCore.Key);

        package = CreatePlotSeriesNodes(package, context, out var seriesNode);
        package = CreatePlotNode(package, context, seriesNode, out var plotNode);

        // Worked case: a cell matched by the core selector with value 12 passes and is replaced by
        // the plot; a cell with value -3 fails the >= 0 test, so it gets no funnel.
        var selector = new AllSelector(
            ModifierCore.GetSelector(),
            new NumberValueSelector(NumberValueFilterOperator.GreaterThanOrEquals, 0d, ValueSource.Empty.ToConstraint()));

        package = package.InjectNode(plotNode, selector, InjectionMode.Replace);

        // The category axes are injected for the same producer that owns the plot definition, so
        // they belong to this plot.
        var plotSyntaxAnnotation = (PlotSyntaxAnnotation)plotNode.Annotation;
        package = Dratanor.Oak.Core.Chart.PlotDefinitionResources.InjectCategoryAxisNodes(
            package: package,
            producer: plotSyntaxAnnotation.Owner,
            categoryAxisConfiguration: CategoryAxisConfiguration.Automatic,
            chartDirection: _chartDirection);

        // Z order takes the package's current stack index; the BumpStackIndex call at the end
        // advances it, so the next modifier applied gets the following index.
        var exactSelector = new ExactNodeSelector(plotNode);
        package = package.SetProperty<ZOrderProperty, int>(
            package.StackIndex,
            exactSelector,
            PropertyOrigin.Modifier);

        // Only a Manual margin is written; in any other mode this modifier sets no margin property
        // at all.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(
                Margin.Value,
                exactSelector,
                PropertyOrigin.Modifier);
        }

        return package.BumpStackIndex();
    }

    /// <summary>This method implements the <see cref="IDataEquatable{IModifier}"/> contract.</summary>
    public bool IsDataEqual(IModifier other)
    {
        // Equality is by content: the same instance is equal at once, null or any other modifier
        // type is unequal, and otherwise direction, fill color, label setting, alignment, margin
        // and core must all match.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not FunnelPlotModifier model)
        {
            return false;
        }

        return
            ModifierCore.IsDataEqual(model.ModifierCore) &&
            _chartDirection == model._chartDirection &&
            FillColor.Equals(model.FillColor) &&
            LabelSetting.IsDataEqual(model.LabelSetting) &&
            VerticalAlignment == model.VerticalAlignment &&
            Margin.IsDataEqual(model.Margin);
    }

    public FunnelPlotModifier WithFillColor(IColorPointer fillColor) =>
        new(
            ModifierCore,
            _chartDirection,
            fillColor,
            LabelSetting,
            Margin);

    /// <summary>
    /// Replaces only the placement inside the label container, so its other settings carry over.
    /// </summary>
    public FunnelPlotModifier WithLabelPlacement(ILabelPlacement labelPlacement)
    {
        var newLabelSetting = LabelSetting.WithLabelPlacement(labelPlacement);
        return new FunnelPlotModifier(
            ModifierCore,
            _chartDirection,
            FillColor,
            newLabelSetting,
            Margin);
    }

    public FunnelPlotModifier WithMargin(
        ModableValue<Thickness> margin) =>
        new(
            ModifierCore,
            _chartDirection,
            FillColor,
            LabelSetting,
            margin);

    /// <summary>
    /// Affects only inside labels: true maps to the Hidden overflow strategy and false to Overflow;
    /// for any other placement the same instance is returned.
    /// </summary>
    public FunnelPlotModifier WithAutoHideLabels(bool autoHide)
    {
        if (LabelSetting.Label is LabelPlacementInside inside)
        {
            var newStrategy = autoHide
                ? OverflowStrategy.Hidden
                : OverflowStrategy.Overflow;
            return WithLabelPlacement(inside.WithOverflowStrategy(newStrategy));
        }
        return this;
    }

    public IModifier WithModifierCore(ModifierCore modifierCore) =>
        new FunnelPlotModifier(
            modifierCore,
            _chartDirection,
            FillColor,
            LabelSetting,
            Margin);

    /// <summary>
    /// Both defaults use the same RGB fill, no labels and the inherited margin of 4.
    /// </summary>
    static Lazy<FunnelPlotModifier> s_horizontal = new(
        () => new FunnelPlotModifier(
            modifierCore: ModifierCore.Create(),
            chartDirection: ChartDirection.Horizontal,
            fillColor: ColorPointer.FromRgb(70, 70, 70),
            labelSetting: s_labelPlacementDefault,
            margin: s_defaultMargin));

    static Lazy<FunnelPlotModifier> s_vertical = new(
        () => new FunnelPlotModifier(
            modifierCore: ModifierCore.Create(),
            chartDirection: ChartDirection.Vertical,
            fillColor: ColorPointer.FromRgb(70, 70, 70),
            labelSetting: s_labelPlacementDefault,
            margin: s_defaultMargin));

    #region Serializer

    public sealed class Serializer : CompositeSerializer<FunnelPlotModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // The numbers tie stored data to members: Migrate reads slots 2, 3 and 6, slots 4 and
            // 5 are only marked obsolete, and slots 7 to 9 hold the current label setting, margin
            // and fill color.
            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            // Registered by the backing field's name rather than by the ChartDirection property,
            // which only reads that field.
            RegisterMember<ChartDirection>(1, "_chartDirection");
            RegisterMigration<global::Grunt.Chromatics.Color>(2); // Obsolete, keep for migration.
            RegisterMigration<ILabelPlacementV1>(3); // Obsolete, keep for migration.
            RegisterObsolete(4);
            RegisterObsolete(5);
            RegisterMigration<Thickness>(6); // Obsolete, keep for migration.
            RegisterMember<FunnelPlotLabelSettingsContainer>(7, nameof(LabelSetting));
            RegisterMember<ModableValue<Thickness>>(8, nameof(Margin));
            RegisterMember<IColorPointer>(9, nameof(FillColor));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            const uint labelPlacementIndex = 3;
            const uint labelSettingIndex = 7;

            // Old label placement is converted only when slot 7 was not written, so data that
            // already carries a label setting keeps it.
            if (message.IsExplicitlySet(labelPlacementIndex) && !message.IsExplicitlySet(labelSettingIndex))
            {
                var newLabelSetting = LabelPlacementMigrator.MigrateFunnelPlotLabelPlacement(
                    message.GetMemberValue<ILabelPlacementV1>(labelPlacementIndex));
                message.OverwriteValue(labelSettingIndex, newLabelSetting);
            }

            const uint marginIndex = 8;
            const uint oldMarginIndex = 6;
            // Whenever slot 8 was not written, the thickness read from slot 6 becomes a Manual
            // margin, which Apply then sets; data written with slot 8 keeps its own mode.
            if (!message.IsExplicitlySet(marginIndex))
            {
                var oldMargin = message.GetMemberValue<Thickness>(oldMarginIndex);
                message.OverwriteValue(marginIndex, ModableValue<Thickness>.Manual(oldMargin));
            }

            // The color setting is obsolete, but we keep it for migration purposes.
            const uint colorIndex = 2u;
            const uint newColorIndex = 9u;
            // Moves the plain color in slot 2 into the color pointer in slot 9 through the shared
            // color-pointer migrator.
            Migrators.ColorPointerMigrator.Migrate<global::Grunt.Chromatics.Color, IColorPointer>(message, colorIndex, newColorIndex);
        }
    }

    #endregion
}
