using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Chart;

public sealed partial class WaterfallFlexPlotDefinition
{
    /// <summary>
    /// A new flex waterfall in the given direction: one value axis, the series along the direction,
    /// the flow direction worked out from the data, bars 60 wide in automatic size, no labels, and
    /// no custom, deleted, unglued or gravity-forced connectors.
    /// </summary>
    private static WaterfallFlexPlotDefinition Create(IColorSchemePointer colorKey, ChartDirection chartDirection, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator) =>
        new(PlotDefinitionKey.Empty,
            colorKey,
            s_defaultBorderColor,
            c_defaultBorderThickness,
            ModableValue<ChartFlowDirection>.Automatic(s_defaultWaterfallDirection),
            CreateDefaultAxis(chartDirection, valueAxisKeyGenerator),
            CreateDefaultSeries(chartDirection),
            ImmutableArray<IModifierAuxiliary>.Empty,
            ImmutableArray<IAuxiliaryShape>.Empty,
            ModableValue<double, SizeSettingMode>.Create(60, SizeSettingMode.Automatic),
            s_defaultMargin,
            WaterfallLabelSettingsContainer.NoLabels.ToPlotStyle(),
            chartDirection,
            CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false),
            false,
            ImmutableHashSet<WaterfallConnectorDefinition>.Empty,
            ImmutableHashSet<WaterfallConnectorDefinition>.Empty,
            ImmutableHashSet<WaterfallSegmentKey>.Empty,
            ImmutableHashSet<WaterfallSegmentKey>.Empty);
}
