using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Chart;

public sealed partial class WaterfallPlotDefinition
{
    /// <summary>
    /// A new waterfall in the given direction: one value axis, the series along the direction, a
    /// connector between the bars (its key drawn from the generator), the flow direction worked out
    /// from the data, and bars 60 wide in automatic size.
    /// </summary>
    private static WaterfallPlotDefinition Create(IColorSchemePointer colorKey, ChartDirection chartDirection, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator, IUniqueKeyGenerator<ModifierAuxiliaryKey> auxiliaryKeyGenerator)
    {
        var valueAxisSettings = CreateDefaultAxis(chartDirection, valueAxisKeyGenerator);
        var connector = ConnectorModifierAuxiliary.Default.WithKey(auxiliaryKeyGenerator.GetNext());

        return new WaterfallPlotDefinition(
            PlotDefinitionKey.Empty,
            colorKey,
            s_defaultBorderColor,
            c_defaultBorderThickness,
            ModableValue<ChartFlowDirection>.Automatic(s_defaultWaterfallDirection),
            valueAxisSettings,
            CreateDefaultSeries(chartDirection),
            [connector],
            ImmutableArray<IAuxiliaryShape>.Empty,
            ModableValue<double, SizeSettingMode>.Create(60, SizeSettingMode.Automatic),
            s_defaultMargin,
            Serializer.GetInitialStaticPlotStyle(valueAxisSettings, Maybe<WaterfallLabelSettingsContainer>.Empty, CategoryAxisSettings.Create()),
            chartDirection,
            CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false),
            false,
            ImmutableHashSet<StructureDimensionKey>.Empty);
    }

    public sealed partial class Serializer
    {
        /// <summary>
        /// The style of a waterfall saved before it had one: the placements of the old label
        /// settings (none without them), thin lines for the visible value axes and no line for a
        /// hidden category axis.
        /// </summary>
        internal static StaticPlotStyle GetInitialStaticPlotStyle(ImmutableArray<ValueAxisSettings> valueAxisSettings, Maybe<WaterfallLabelSettingsContainer> labelSettings, ICategoryAxisSettings categoryAxis)
        {
            var style = (labelSettings.HasValue ? labelSettings.Value : WaterfallLabelSettingsContainer.NoLabels).ToPlotStyle();
            var thickness = style.LineThickness;

            foreach (var axis in valueAxisSettings)
            {
                if (axis.ShowAxis)
                {
                    thickness = thickness.Push(new SingleValueAxisCustomizationTarget(axis.Key), 0.1);
                }
            }

            if (categoryAxis is CategoryAxisSettings { ShowAxis: false })
            {
                thickness = thickness.Push(new CategoryAxisCustomizationTarget(), 0);
            }

            return style.WithLineThickness(thickness);
        }
    }
}
